/*
 * Drives a pooled buff indicator: on each enable a coroutine waits 0.05 s, then either hides the
 * counter or keeps it updated until it reaches zero and returns the object to the pool. A Time
 * buff counts down once per second; a Shield buff mirrors the player's ShieldNumber.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class BuffPackController : MonoBehaviour
{
    public Text indexText;
    public TypeBuff Type = TypeBuff.Time;
    public Image icon;
    PlayerController playerController;
    public string NameBuff;

    //若为无敌时产生的需要显示剩余护盾数量，反之不需要显示
    public bool isShowText;
    void Start()
    {
        playerController = GameManager.Instance.playerController;
    }

    private void OnEnable()
    {
        NameBuff = string.Empty;
        StartCoroutine(Pool());
    }

    IEnumerator Pool()
    {
        // isShowText and indexText are read only after this wait, so values set right after
        // enabling take effect.
        yield return new WaitForSeconds(.05f);
        if (isShowText == true)
        {
            indexText.enabled = true;          
            // indexText must hold an integer, as int.Parse throws otherwise; a Time counter of 3
            // is pooled after about three seconds.
            while (int.Parse(indexText.text) > 0)
            {
                switch (Type)
                {
                    case TypeBuff.Time:
                        float process = 1;
                        while (process > 0)
                        {
                            process -= Time.deltaTime;
                            yield return null;
                        }
                        indexText.text = ((int.Parse(indexText.text)) - 1).ToString();
                        break;
                    case TypeBuff.Shield:
                        // Shield never decrements here; the loop ends only when the player's
                        // ShieldNumber reaches zero.
                        indexText.text = playerController.ShieldNumber.ToString();
                        break;
                }
                yield return null;
            }
            ObjectPool.Instance.PoolObject(gameObject);
        }
        else
        {
            indexText.enabled = false;
        }
    }
}
