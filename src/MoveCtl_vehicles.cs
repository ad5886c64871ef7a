/*
 * Moves a vehicle toward a target as a car would, rather than turning on the spot. MoveToTarget
 * stores the target in parent space and picks a turn direction. Update then yaws at angularSpeed
 * while driving forward, which traces an arc, and tweens straight to the target once it is facing
 * it. A target inside either turning circle cannot be reached on such an arc, so the vehicle first
 * tweens straight ahead to a run-up point and then calls MoveToTarget again from there.
 */
using UnityEngine;
using DG.Tweening;

public class MoveCtl_vehicles : MoveCtlBase
{
    float angularSpeed;
    Vector3 targetPos_parentSpace;
    TweenCallback OnMoveArrived;

    bool isRotating = false;
    bool isClockwise;
    float lastAngle = -1;

    private void OnEnable()
    {        
        IsMoving = false;
    }

    protected override void Start()
    {
        base.Start();
        // The vehicle turns at a fifth of the base rotation speed, which widens the turning
        // circle.
        angularSpeed = constRotSpeed * 0.2f;
    }

    void Update()
    {
        if (isRotating)
        {
            Vector3 targetLocalDir = DirTargetInLocalSpace(transform.parent.TransformPoint(targetPos_parentSpace));
            Quaternion rot = Quaternion.FromToRotation(Vector3.forward, targetLocalDir);
            float y = rot.eulerAngles.y;

            if (lastAngle == -1)
            {
                lastAngle = y;
            }

            // The yaw to the target lies between 0 and 360, so a value within one frame's step of
            // 0 or of 360 means the vehicle is facing the target. It then snaps the remaining
            // angle and finishes in a straight line.
            if (y < angularSpeed * Time.deltaTime || 360 - y < angularSpeed * Time.deltaTime)
            {
                isRotating = false;                
                transform.rotation *= rot;
                lastAngle = -1;

                Vector3 moveTargetPosWS = transform.parent.TransformPoint(targetPos_parentSpace);                
                transform.DOLocalMove(transform.parent.InverseTransformPoint(moveTargetPosWS), currentMoveSpeed * 0.7f).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(OnMoveArrived);
            }
            else
            {
                transform.Rotate(Vector3.up, angularSpeed * Time.deltaTime * (isClockwise ? 1 : -1), Space.Self);
                lastAngle = y;
            }
        }

        // Moving forward while rotating is what makes the path an arc of the turning radius.
        if (IsMoving && isRotating)
        {
            transform.Translate(Vector3.forward * currentMoveSpeed * Time.deltaTime, Space.Self);
        }
    }

    protected override void SetSpeed()
    {
        if (Main.sceneType != SceneType.vehicles)
        {
            Debug.LogError("error!!!!");
        }

        // This is a fixed linear speed. The turning radius in MoveToTarget is derived from it.
        initMoveSpeed = 140f;
        currentMoveSpeed = initMoveSpeed;
    }

    /// <summary>
    /// This returns r = v / ω, with ω converted to radians. For example, 140 units/s at 90°/s
    /// (1.571 rad/s) gives a radius of about 89.1.
    /// </summary>
    public static float RadiusFrom(float angularSpeed, float linearSpeed)
    {
        return linearSpeed / (angularSpeed * Mathf.Deg2Rad);
    }


    /// <summary>
    /// Called when the run-up tween ends. It retries the same parent-space target from the new
    /// position, with the caller's saved callback.
    /// </summary>
    void MoveForReach()
    {
        print("arrived ForReach point");

        MoveToTarget(transform.parent.TransformPoint(targetPos_parentSpace), OnMoveArrivedTemp);
    }
    TweenCallback OnMoveArrivedTemp;
    
    public override void MoveToTarget(Vector3 targetPos, TweenCallback OnMoveArrived)
    {
        if (transform.parent == null)
        {            
            targetPos_parentSpace = targetPos;            
        }
        else
        {
            //转换到父节点空间
            targetPos_parentSpace = transform.parent.InverseTransformPoint(targetPos);                       
        }

        // Targets are stored in parent space so they stay fixed while the vehicle's own frame
        // turns.
        float radius = RadiusFrom(angularSpeed, currentMoveSpeed);

        Vector3 targetLocalPos = transform.InverseTransformPoint(targetPos);


        // The turning-circle centres lie one radius to the left and right on the local x axis.
        Vector3 cirCenPosLocalLeft = new Vector3(-radius, 0, 0);
        Vector3 cirCenPosLocalRight = new Vector3(radius, 0, 0);
        float distToleft = (cirCenPosLocalLeft - targetLocalPos).sqrMagnitude;
        float distToRight = (cirCenPosLocalRight - targetLocalPos).sqrMagnitude;

        //这种情况，可以先求得切线点，然后走一段直线，在转圈



        if (distToleft < radius * radius || distToRight < radius * radius)
        {
            // The target is inside a turning circle, so the vehicle needs to drive straight ahead
            // first.
            print("will not reach");

            Vector3 runUpLocalPos = Vector3.zero;


            // The run-up distance is 1 + |y| + sqrt(r² − (r − |x|)²). Inside a circle |x| is below
            // 2r, so the root is real. For example, r = 10 and x = 4 give 1 + |y| + 8.
            runUpLocalPos.z = 1 + Mathf.Abs(targetLocalPos.y) + Mathf.Sqrt(radius * radius - (radius - Mathf.Abs(targetLocalPos.x)) * (radius - Mathf.Abs(targetLocalPos.x)));

            Vector3 runUpPos = transform.TransformPoint(runUpLocalPos);

            OnMoveArrivedTemp = OnMoveArrived;
            transform.DOLocalMove(transform.parent.InverseTransformPoint(runUpPos), currentMoveSpeed * 0.7f).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(MoveForReach);

            return;
        }

        IsMoving = true;

        // IsMoving is cleared on arrival by appending to the caller's callback before it is
        // stored.
        OnMoveArrived += () => { IsMoving = false; };
        this.OnMoveArrived = OnMoveArrived;



        Vector3 targetLocalDir = DirTargetInLocalSpace(targetPos);
        Quaternion rot = Quaternion.FromToRotation(Vector3.forward, targetLocalDir);
        // A yaw of 180 or less puts the target on the right, so the vehicle turns with a positive
        // rotation about up.
        isClockwise = rot.eulerAngles.y <= 180;


        isRotating = true;
    }

    public override void StopMove()
    {
        IsMoving = false;
        isRotating = false;
        // Running tweens are killed without firing their completion callbacks, so a stopped move
        // never reports arrival.
        transform.DOKill(false);
    }


}
