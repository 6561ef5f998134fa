/*
 * Scales this object's transform to the screen aspect ratio at start and on each UICamera resize,
 * using PacketInfo's pixel sizes instead of Screen's when neither is "0".
 */
using UnityEngine;

//将此类挂到panel下的scrollview下面第一层
public class BGResize : MonoBehaviour {

    void Start () {
        OnScreenResize();
        UICamera.onScreenResize += new UICamera.OnScreenResize(OnScreenResize);
	}

    void OnDestroy()
    {
        UICamera.onScreenResize -= new UICamera.OnScreenResize(OnScreenResize);
    }

    void OnScreenResize()
    {
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        
        if (!PacketInfo.widthPixels.Equals("0") && !PacketInfo.heightPixels.Equals("0")) { 
            screenWidth = float.Parse(PacketInfo.widthPixels);
            screenHeight = float.Parse(PacketInfo.heightPixels);
        }
        //根据不同的分辨率设置尺寸
        float currentScreenAspect = screenWidth / screenHeight;
        // 16:9 gives t=0 and scale 20, 4:3 gives t=1 and scale 23, and InverseLerp clamps aspects
        // outside that range.
        float t = Mathf.InverseLerp(16f / 9f, 4f / 3f, currentScreenAspect);
        float scale = Mathf.Lerp(20f, 23f, t);
        //分辨率设置
        this.transform.localScale = new Vector3(scale * (screenWidth / screenHeight), 0f, scale);
    }
}
