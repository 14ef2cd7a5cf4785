/*
 * Animates one slot reel. While spin is true, Update calls StartSpinAnim each frame, which changes
 * speedInCode and scrolls the cells through setScrolling. count tallies cells wrapped back to the
 * top and decides the speed phase, the setResult calls and the stop. StartFinishAnim bounces four
 * cells into place and resets the reel; the reel at con.arrSlot[con.checkLastSlotAnimStop] then
 * clears isSpining and starts con.playAnim. SpriteItem and stopSound also come from the
 * CowBoyController found in Start.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CowBoyAnim : MonoBehaviour
{
    public ItemCell[] arrItemCell;
    public float speed;
    /// <summary>
    /// speed is the starting and reset value; speedInCode is the one each frame changes.
    /// </summary>
    public float speedInCode;

    public float background_height;
    public int background_count;

    public bool spin;
    public bool auto_quay;
    public bool quick_spin;
    public bool isQuick = true;
    public bool isAuto;
    public float delayTime;
    public float timeDelta;
    /// <summary>
    /// Counts cell wraps, not frames, so spin length depends on speed, frame time and cell spacing.
    /// </summary>
    public int count;
    private int countAuto;
    private CowBoyController con;
    public float _time_spin;

    public IEnumerator IEPlaySpinAnim;

    void Start()
    {
        speedInCode = speed;
        con = FindObjectOfType<CowBoyController>();
        for (var i = 0; i < arrItemCell.Length; i++)
        {
            arrItemCell[i].imgIcon.sprite = con.SpriteItem[Random.Range(0, con.SpriteItem.Length)];
        }
        _time_spin = 0;
    }


    void Update()
    {
        if (spin == true)
        {
            // IEPlaySpinAnim may hold the result coroutine started after the previous spin; it is
            // stopped once a new spin runs.
            if (IEPlaySpinAnim != null) StopCoroutine(IEPlaySpinAnim);
            StartSpinAnim();

        }

    }

    /// <summary>
    /// Speed first rises by 1/17 each frame. Later windows also cut a share, which slows the reel.
    /// At count 19 the result is set, one step before the stop at count 20; from 20 on, the stop sets
    /// it again, as one frame can wrap more than one cell. The normal spin does the same with 75 and 76.
    /// </summary>
    public void StartSpinAnim()
    {
        if(quick_spin == true)
        {
            // Net change per frame: about ×1.059 below count 4, ×1.006 from 4 to 12, ×0.971 from
            // 13 to 19.
            speedInCode += speedInCode / 17f;
            if (count > 3 && count < 13)
            {
               
                speedInCode -= speedInCode / 20f;
            }
            else if (count >= 13 && count < 20)
            {
                speedInCode -= speedInCode / 12f;
                if (count == 19)
                {
                    con.setResult();
                }
            }
            else if (count >= 20)
            {
                con.setResult();
                StartFinishAnim();
            }
            // A reel that has just stopped scrolls no further, so no cell wraps onto a new icon.
            if (spin)
            {
                setScrolling();
            }

        }
        else
        {
            // Net change per frame: about ×1.045 below count 8, ×1.004 from 8 to 44, ×0.993 from
            // 45 to 75.
            speedInCode += speedInCode / 22f;
            if (count >= 8 && count < 45)
            {
                speedInCode -= speedInCode / 25f;
            }
            else if (count >= 45 && count < 76)
            {
                speedInCode -= speedInCode / 20f;
                if (count == 75)
                {
                    con.setResult();
                }
            }
            else if (count >= 76)
            {
                con.setResult();
                StartFinishAnim();
            }
            // A reel that has just stopped scrolls no further, so no cell wraps onto a new icon.
            if (spin)
            {
                setScrolling();
            }

        }
    }
    public void startSpin()
    {
        spin = true;
        // The first step runs at once; Update repeats it each frame until spin is cleared.
        StartSpinAnim();
    }
    public void setAutoSpin()
    {
        auto_quay = !auto_quay;
        countAuto = 0;
    }
    public void setQuickSpin()
    {
        quick_spin = !quick_spin;
    }
    public void setBool(bool bo)
    {
        bo = false;
    }

    private void StartFinishAnim()
    {
        // While cell 6 is above 250 nothing happens: spin stays true, so each frame calls
        // setResult and this method again as the reel keeps moving.
        if (arrItemCell[6].GetComponent<RectTransform>().localPosition.y <= 250f)
        {
            {
                Vector3 locaPositionIitem4 = new Vector3(0f, 500f, 0f);
                Vector3 locaPositionIitem5 = new Vector3(0f, 250f, 0f);
                Vector3 locaPositionIitem6 = new Vector3(0f, 0f, 0f);
                Vector3 locaPositionIitem7 = new Vector3(0, -250f, 0);
                con.stopSound.Play();

                // Cells 3 to 6 settle 250 apart, at y 500 down to -250, over one second with
                // snapping to whole units.
                arrItemCell[3 ].transform.DOLocalMove(locaPositionIitem4, 1f, true).SetEase(Ease.OutBounce);
                arrItemCell[4].transform.DOLocalMove(locaPositionIitem5, 1f, true).SetEase(Ease.OutBounce);
                arrItemCell[5].transform.DOLocalMove(locaPositionIitem6, 1f, true).SetEase(Ease.OutBounce);
                arrItemCell[6].transform.DOLocalMove(locaPositionIitem7, 1f, true).SetEase(Ease.OutBounce)
                .OnComplete(() =>
                {

                    // Only the reel that started last clears isSpining and shows the result.
                    if (con.arrSlot[con.checkLastSlotAnimStop] != this)
                    {
                        return;
                    }
                    con.isSpining = TELRINIA.Utility.StaticData.isSpining = false;
                    IEPlaySpinAnim = con.playAnim();
                    StartCoroutine(IEPlaySpinAnim);
                });

                // These resets run at once, not when the tween ends, so Update stops stepping the
                // reel from the next frame.
                spin = false;
                speedInCode = speed;
                count = 0;
                timeDelta = 0;
                arrItemCell[0].GetComponent<RectTransform>().localPosition = new Vector2(0f, 1250f);
                arrItemCell[1].GetComponent<RectTransform>().localPosition = new Vector2(0f, 1000f);
                arrItemCell[2].GetComponent<RectTransform>().localPosition = new Vector2(0f, 750f);
            }


        }
    }



    private void setScrolling()
    {
        for (var i = 0; i < arrItemCell.Length; i++)
        {
            // e.g. speedInCode 1000 and deltaTime 0.02 move a cell 20 units down.
            arrItemCell[i].transform.Translate(Vector3.down * speedInCode * Time.deltaTime);
            Vector3 pos = arrItemCell[i].GetComponent<RectTransform>().localPosition;
            if (pos.y < -background_height)
            {
                // A wrapped cell rises by background_height × background_count; e.g. 250 and 7
                // lift y -260 to 1490.
                pos.y = pos.y + (background_height * background_count);
                arrItemCell[i].GetComponent<RectTransform>().localPosition = pos;
                arrItemCell[i].imgIcon.sprite = con.SpriteItem[Random.Range(0, con.SpriteItem.Length)];
                count++;
            }
        }
    }
}
