/*
 * Tests whether a world point lies inside a perspective camera's view pyramid, built from the
 * camera position and the four corners of its far plane. IsPointInCam fills shared static fields
 * with the corners and, for each side plane, a centroid and a normal. Update draws those normals
 * as debug rays, so they show the last call made by any instance.
 */
using UnityEngine;

public class MyUtilityMono : MonoBehaviour
{
    [SerializeField]
    static Vector3 rectPos1;
    [SerializeField]
    static Vector3 rectPos2;
    [SerializeField]
    static Vector3 rectPos3;
    [SerializeField]
    static Vector3 rectPos4;
    [SerializeField]
    static Vector3 pointCenter_camSpace;
    [SerializeField]
    static Vector3 pointCenter;
    static Vector3[] startPoss = new Vector3[4];
    static Vector3[] dirs = new Vector3[4];
    Vector3 dir = Vector3.forward;
    public static bool IsPointInCam(Camera cam, Vector3 pos)
    {
        //原理是 在相机空间中构造一个和相机远端平面等大的矩形面， 由相机位置和矩形面的每条边构成4个平面， 之后只要判断点是否在这4个平面的内侧即可。
        //矩形面的4个点
        //点1 (halfW, halfH, far)
        //点2 (-halfW, halfH, far)
        //点3 (-halfW, -halfH, far)
        //点4 (halfW, -halfH, far)
        // 注意 far为相机远端平面的深度值

        //矩形面的上方与相机视野中的视线方向 夹角为fov/2 tan函数
        //将矩形面的4个点转换至世界空间中
        //然后判断点是否在各平面的法线方向的正向上


        float aspect = cam.aspect;

        float far = cam.farClipPlane;

        float fov = cam.fieldOfView;

        Vector3 camPos = cam.transform.position;

        //获取远端平面的高度
        float halfH = far * Mathf.Tan((fov / 2) * Mathf.Deg2Rad);
        // With far 1000, fov 60 and aspect 16/9, halfH = 1000 × tan 30° ≈ 577 and halfW ≈ 1026.
        float halfW = halfH * aspect;


        //远端平面的中心点
        pointCenter = camPos + (cam.transform.forward * far);

        // Working in camera space lets the corners be offset along the camera's own right and up
        // axes before TransformPoint takes them back to world space.
        pointCenter_camSpace = cam.transform.InverseTransformPoint(pointCenter);


        rectPos1 = cam.transform.TransformPoint(
           new Vector3(pointCenter_camSpace.x + halfW,
                       pointCenter_camSpace.y + halfH,
                       pointCenter_camSpace.z));

        rectPos2 = cam.transform.TransformPoint(
           new Vector3(pointCenter_camSpace.x - halfW,
                       pointCenter_camSpace.y + halfH,
                       pointCenter_camSpace.z));

        rectPos3 = cam.transform.TransformPoint(
           new Vector3(pointCenter_camSpace.x - halfW,
                       pointCenter_camSpace.y - halfH,
                       pointCenter_camSpace.z));

        rectPos4 = cam.transform.TransformPoint(
           new Vector3(pointCenter_camSpace.x + halfW,
                       pointCenter_camSpace.y - halfH,
                       pointCenter_camSpace.z));

        Vector3 start = camPos;
        Vector3 e1 = rectPos1;
        Vector3 e2 = rectPos2;
        // Unity takes the plane normal from the winding of the three points, so each pair of
        // corners is ordered to make the normal face inward; swapping e1 and e2 would flip that
        // side.
        Plane plane = new Plane(start, e1, e2);

        startPoss[0] = (start + e1 + e2) / 3.0f;
        dirs[0] = plane.normal;

        e1 = rectPos3;
        e2 = rectPos4;
        Plane plane2 = new Plane(start, e1, e2);

        startPoss[1] = (start + e1 + e2) / 3.0f;
        dirs[1] = plane2.normal;

        e1 = rectPos2;
        e2 = rectPos3;
        Plane plane3 = new Plane(start, e1, e2);

        startPoss[2] = (start + e1 + e2) / 3.0f;
        dirs[2] = plane3.normal;

        e1 = rectPos4;
        e2 = rectPos1;

        Plane plane4 = new Plane(start, e1, e2);

        startPoss[3] = (start + e1 + e2) / 3.0f;
        dirs[3] = plane4.normal;
        // Only the four side planes are tested, so there is no near or far limit on depth.
        return plane.GetSide(pos) && plane2.GetSide(pos) && plane3.GetSide(pos) && plane4.GetSide(pos);
    }




    void Update()
    {
        for (int i = 0; i < 4; i++)
        {
            Debug.DrawRay(startPoss[i], dirs[i]);
        }
    }
}
