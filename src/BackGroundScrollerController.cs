/*
 * Keeps the floor endless by cycling ground segments along z. Update compares the player with the
 * middle segment and, once the player is three Lengths past it, moves the rear segment in front of
 * the lead one and rotates the tail, current and head indices. Each segment holds a pooled tile
 * for the current map and four meshes whose materials follow GameManager's IsChangeColor. The
 * ChangeGround event restyles the lead segment at once, while moved segments catch up as they are
 * recycled.
 */
using UnityEngine;

public class BackGroundScrollerController : MonoBehaviour
{
    /// <summary>
    /// Indexed only by tail, current and head, which start at 0, 1 and 2, so the rotation uses the
    /// first three entries; LoadModel still gives every entry a tile.
    /// </summary>
    [SerializeField] TheGround[] theGround;
    /// <summary>
    /// Spacing unit for the segments; Start sets it to 8, so a recycled segment moves 24 units.
    /// </summary>
    public int Length { get; set; }

    // 背景物体的本地座标
    public int LocalPos { get; private set; }

    GameObject player;
    /// <summary>
    /// Ring of indices into theGround: tail is the rear segment, current the one the player is
    /// measured against, head the lead one.
    /// </summary>
    int head, tail, current;
    /// <summary>
    /// IsChangeColor value the moved segments were last synced to; a mismatch means some segments
    /// still show the old look.
    /// </summary>
    bool ToggleColor;
    int countChange;
    /// <summary>
    /// Local z at which every tile is placed inside its container.
    /// </summary>
    const float posZModel = 12;

    #region 事件监听变化地面
    private void OnEnable()
    {
        GameManager.ChangeGround += ChangeMaterialHead;
    }

    private void OnDisable()
    {
        GameManager.ChangeGround -= ChangeMaterialHead;
    }

    /// <summary>
    /// 改变底板事件
    /// </summary>
    private void ChangeMaterialHead()
    {
        // Pools the container's last child, which is the tile most recently parented there, before
        // attaching a fresh tile for CurrentMap.
        ObjectPool.Instance.PoolObject(theGround[head].GroundConainer.transform.GetChild(theGround[head].GroundConainer.transform.childCount - 1).gameObject);
        GameObject tileCube = ObjectPool.Instance.GetObjectForType(GameManager.Instance.CurrentMap.ToString());
        tileCube.transform.parent = theGround[head].GroundConainer.transform;
        tileCube.transform.localPosition = new Vector3(0, 0, posZModel);

        if (GameManager.Instance.IsChangeColor == false)
        {
            theGround[head].meshGroundHor1.sharedMaterial = GameManager.Instance.groundHorMaterial;
            theGround[head].meshGroundHor2.sharedMaterial = GameManager.Instance.groundHorMaterial;

            theGround[head].meshGroundVer1.sharedMaterial = GameManager.Instance.groundVerMaterial;
            theGround[head].meshGroundVer2.sharedMaterial = GameManager.Instance.groundVerMaterial;
        }
        else
        {
            theGround[head].meshGroundHor1.sharedMaterial = GameManager.Instance.groundHorMaterialSub;
            theGround[head].meshGroundHor2.sharedMaterial = GameManager.Instance.groundHorMaterialSub;

            theGround[head].meshGroundVer1.sharedMaterial = GameManager.Instance.groundVerMaterialSub;
            theGround[head].meshGroundVer2.sharedMaterial = GameManager.Instance.groundVerMaterialSub;
        }

    }
    #endregion


    void Start()
    {
        // 初始化
        player = GameObject.FindGameObjectWithTag("Player");
        // Starting in sync means Update restyles nothing until IsChangeColor later flips.
        ToggleColor = GameManager.Instance.IsChangeColor;
        current = 1;
        tail = 0;
        head = 2;
        Length = 8;
        LocalPos = Length - 1;
        StartCoroutine(LoadModel());
    }

    /// <summary>
    /// 加载地面预制体
    /// </summary>
    /// <returns></returns>
    System.Collections.IEnumerator LoadModel()
    {
        yield return new WaitForSeconds(0.01f);
        // 设置控制哪些位置加载地板预制体
        for (int i = 0; i < theGround.Length; i++)
        {
            // One pooled tile per container; ChangeMaterialHead and Update later replace it by
            // pooling the last child.
            var tileCube = ObjectPool.Instance.GetObjectForType(GameManager.Instance.CurrentMap.ToString());
            tileCube.transform.parent = theGround[i].GroundConainer.transform;
            tileCube.transform.localPosition = new Vector3(0, 0, posZModel);
        }
    }

    void Update()
    {
        //超过底板的第三个则重置
        if (player.transform.position.z - theGround[current].GroundConainer.transform.position.z >= Length * 3)
        {
            Vector3 pos = theGround[head].GroundConainer.transform.position;
            pos.z += Length * 3;

            // The rear segment lands 24 units past head, so the three segments stay contiguous
            // with the moved one leading.
            theGround[tail].GroundConainer.transform.position = pos;
            if (ToggleColor != GameManager.Instance.IsChangeColor)
            {
                ObjectPool.Instance.PoolObject(theGround[tail].GroundConainer.transform.GetChild(theGround[tail].GroundConainer.transform.childCount - 1).gameObject);
                GameObject tileCube = ObjectPool.Instance.GetObjectForType(GameManager.Instance.CurrentMap.ToString());
                tileCube.transform.parent = theGround[tail].GroundConainer.transform;
                tileCube.transform.localPosition = new Vector3(0, 0, posZModel);

                if (GameManager.Instance.IsChangeColor == false)
                {
                    theGround[tail].meshGroundHor1.sharedMaterial = GameManager.Instance.groundHorMaterial;
                    theGround[tail].meshGroundHor2.sharedMaterial = GameManager.Instance.groundHorMaterial;

                    theGround[tail].meshGroundVer1.sharedMaterial = GameManager.Instance.groundVerMaterial;
                    theGround[tail].meshGroundVer2.sharedMaterial = GameManager.Instance.groundVerMaterial;
                }
                else
                {
                    theGround[tail].meshGroundHor1.sharedMaterial = GameManager.Instance.groundHorMaterialSub;
                    theGround[tail].meshGroundHor2.sharedMaterial = GameManager.Instance.groundHorMaterialSub;

                    theGround[tail].meshGroundVer1.sharedMaterial = GameManager.Instance.groundVerMaterialSub;
                    theGround[tail].meshGroundVer2.sharedMaterial = GameManager.Instance.groundVerMaterialSub;
                }
                // After ChangeGround has restyled head, two recycles move the two remaining stale
                // segments, so ToggleColor is synced only on the second.
                countChange++;
                if (countChange == 2)
                {
                    ToggleColor = GameManager.Instance.IsChangeColor;
                    countChange = 0;
                }
            }


            // 设置顺序
            int temp = tail;
            // From 0, 1, 2 this gives tail 1, current 2, head 0, the moved segment now being head.
            tail = current;
            current = head;
            head = temp;

            // 更新本地座标 
            LocalPos += Length;
        }
    }
}
