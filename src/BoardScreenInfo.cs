/*
 * Measures the world-space width and height of the main camera's view at a depth equal to the
 * camera's distance along z, recomputing them every frame and logging the height.
 */
using UnityEngine;
/// <summary>
/// 这是一个屏幕适配的测试脚本
/// </summary>
public class BoardScreenInfo : MonoBehaviour
{
    private float width;
    private float height;
    
    private void SetBasicValues()
    {
        float leftx, rightx, topy, bottomy;
        //计算视口右上角世界坐标并赋值
        Vector3 vec = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, Mathf.Abs(Camera.main.transform.position.z)));
        //左侧坐标值等于摄像机X坐标-（右侧坐标值-摄像机的X坐标）=摄像机X坐标*2-右侧坐标值
        leftx = Camera.main.transform.position.x - (vec.x - Camera.main.transform.position.x);
        //获得右侧坐标值
        rightx = vec.x;
        //获得顶部坐标值
        topy = vec.y;
        //底部坐标值等于摄像机Y坐标-（顶部Y坐标-摄像机Y坐标）=摄像机Y坐标*2-顶部Y坐标
        bottomy = Camera.main.transform.position.y - (vec.y - Camera.main.transform.position.y);
        //计算当前屏幕宽度、高度
        width = rightx - leftx;
        height = topy - bottomy;
    }
    // Use this for initialization
    void Start()
    {
        SetBasicValues();
    }

    // Update is called once per frame
    void Update()
    {
        SetBasicValues();
        Debug.Log("当前屏幕的高" + height);


    }
}
