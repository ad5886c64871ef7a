using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Moves a model to a tapped point: it turns to face the point, then goes there in a straight
/// line at currentMoveSpeed. Sits on the model's first child, which also takes the drag rotation
/// and the pinch scale.
/// </summary>
public class MoveCtlBase : MonoBehaviour
{
    // Degrees per second.
    protected const float constRotSpeed = 100f;

    public bool IsMoving { get; protected set; }

    // World units per second at scale 1; currentMoveSpeed follows the pinch scale.
    public float initMoveSpeed { get; protected set; }
    public float currentMoveSpeed { get; protected set; }

    protected virtual void Start()
    {
        SetSpeed();
    }

    protected virtual void SetSpeed()
    {
        switch (Main.sceneType)
        {
            case SceneType.sky:
                initMoveSpeed = 0.3f;
                break;
            case SceneType.ocean:
                initMoveSpeed = 0.15f;
                break;
            default:
                initMoveSpeed = 0.2f;
                break;
        }
        currentMoveSpeed = initMoveSpeed;
    }

    public virtual void MoveToTarget(Vector3 targetPos, TweenCallback OnMoveArrived)
    {
        // A move asked for before Start has run still gets the world's speed.
        if (initMoveSpeed <= 0)
        {
            SetSpeed();
        }

        Vector3 targetLocalDir = DirTargetInLocalSpace(targetPos);
        if (targetLocalDir.sqrMagnitude > 0)
        {
            // Yaw about the model's own up axis; 0 is straight ahead, positive turns right.
            float angle = (float)(Math.Atan2(targetLocalDir.x, targetLocalDir.z) * 180.0 / Math.PI);
            transform.Rotate(Vector3.up, angle, Space.Self);
        }

        IsMoving = true;
        transform.DOMove(targetPos, currentMoveSpeed).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(() =>
        {
            IsMoving = false;
            if (OnMoveArrived != null)
            {
                OnMoveArrived();
            }
        });
    }

    public virtual void StopMove()
    {
        // false: the tweens stop where they are and their callbacks do not run.
        transform.DOKill(false);
        IsMoving = false;
    }

    public void OnScaleChange(float scale)
    {
        currentMoveSpeed = initMoveSpeed * scale;
    }

    /// <summary>
    /// Direction to a world point in this transform's space, flattened onto its horizontal plane.
    /// </summary>
    public Vector3 DirTargetInLocalSpace(Vector3 targetPos)
    {
        Vector3 local = transform.InverseTransformPoint(targetPos);
        local.y = 0;
        return local.normalized;
    }
}
