/*
 * Touch input helpers behind mouse-style names. Every query first requires at least one active
 * touch and returns false or zero without one. ScaleChange and SliderChange keep the previous
 * touches in fields between calls, so each returns a per-frame delta only when called once per
 * frame.
 */
using UnityEngine;

public class InputController : MonoSingleton<InputController>
{
    private Touch oldTouch1;  //上次触摸点1(手指1)  
    private Touch oldTouch2;  //上次触摸点2(手指2)
    private Touch oldSliderTouch;  //滑动
    private Vector3 lastMousePos;

    /// <summary>
    /// 鼠标是否按下
    /// </summary>
    /// <returns></returns>
    public bool IsMouseDown()
    {
        // True only on the frame the first finger lands; Began lasts a single frame.
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 鼠标是否在物体上移动
    /// </summary>
    /// <returns></returns>
    public bool IsMouseOver()
    {
        if (Input.touchCount > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 获取鼠标所在位置
    /// </summary>
    /// <param name="dis"></param>
    /// <returns></returns>
    public Vector3 GetMousePos(float dis)
    {
        // depth is the screen-space z of a point dis units ahead of the main camera, so the
        // returned world point lies on that plane under the touch.
        Vector3 depth = Camera.main.WorldToScreenPoint(Camera.main.transform.position +  Camera.main.transform.forward * dis);
        if (Input.touchCount >0)
        {
            // Input.mousePosition follows the first touch because Unity simulates the mouse from
            // touches by default.
            Vector3 mouse_pos = Input.mousePosition;
            mouse_pos.z = depth.z;
            return Camera.main.ScreenToWorldPoint(mouse_pos);
        }
        return Vector3.zero;
    }
    /// <summary>
    /// 获取mouse屏幕坐标
    /// </summary>
    /// <returns></returns>
    public Vector2 GetMousePosVector2()
    {
        if (Input.touchCount > 0)
        {
            return Input.mousePosition;
        }
        return Vector2.zero;
    }

    /// <summary>
    /// 获取缩放比例
    /// </summary>
    /// <returns></returns>
    public float ScaleChange()
    {
        if (Input.touchCount >= 2)  //当有两个手指触摸时执行  
        {
            var touch1 = Input.GetTouch(0);  //第1个手指触摸信息  
            var touch2 = Input.GetTouch(1);  //第2个手指触摸信息  
            // When the second finger lands, the baseline is recorded and 0 is returned, so a pinch
            // never starts with a jump from stale touches.
            if (touch2.phase == TouchPhase.Began)  //当第2个手指刚开始触碰屏幕时  
            {
                oldTouch1 = touch1;
                oldTouch2 = touch2;
                return 0;
            }
            float oldDistance = Vector2.Distance(oldTouch1.position, oldTouch2.position); //取出上次两手指触摸的距离  
            float newDistance = Vector2.Distance(touch1.position, touch2.position);  //取出当前两手指触摸的距离  
            // Worked example: fingers 100 px apart on the last call and 130 px now give 30; a
            // positive value means spreading, a negative one means pinching.
            float offset = newDistance - oldDistance;   //获取每次的缩放比  
            oldTouch1 = touch1;  //记录此次触摸信息 
            oldTouch2 = touch2;
            return offset;
        }
        return 0;
    }

    public Vector3 SliderChange()
    {
        if (Input.touchCount >= 1)
        {
            var touch1 = Input.GetTouch(0);  
            if (touch1.phase == TouchPhase.Moved)  
            {
                // Delta from the last recorded touch: from (190,305) to (200,300) gives (10,-5,0).
                Vector3 euler = touch1.position - oldSliderTouch.position;
                oldSliderTouch = touch1;
                return euler;
            }
            // Non-moving phases such as Began also update the baseline, so the next Moved delta
            // starts from where the finger landed.
            oldSliderTouch = touch1;
        }
        return Vector3.zero;
    }
}
