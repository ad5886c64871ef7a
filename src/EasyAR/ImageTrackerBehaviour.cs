/*
 * When the base device-start handling reports a false status, a coroutine waits one second and
 * then asks the VideoControll singleton to show the "camAutho" tip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EasyAR;
namespace EasyAR
{
    public class ImageTrackerBehaviour : ImageTrackerBaseBehaviour
    {
        protected override void OnDeviceStart(DeviceAbstractBehaviour device, bool status)
        {
            // Base handling runs first, before the status is checked.
            base.OnDeviceStart(device, status);
            print("-------------------+++status:"+status);
            if (!status)
            {
                StartCoroutine(ShowTips());
            }
           
        }
        IEnumerator ShowTips()
        {
            yield return new WaitForSeconds(1);
            VideoControll.Instance.ShowCamAuthoTip("camAutho");
        }
    }
}
