/*
 * Drives one vertical slot reel made of ItemCell images. While spin is true, Update calls
 * StartSpinAnim every frame; it changes the speed, moves every cell down and wraps cells that fall
 * off the bottom back to the top, counting each wrap. That count sets the stages: speed-up, then
 * slowdown with result requests to the shared TrungPhatLoc, then a bounce snap that ends by
 * calling its StartAnimFinish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ItemTrungPhatLocAnim : MonoBehaviour
{
    public ItemCell[] arrItemCell;
    public float speed;
    /// <summary>
    /// Working speed for the current spin; it starts from speed and changes every frame.
    /// </summary>
    public float speedInCode;
    private bool _spin = false;
    /// <summary>
    /// Any assignment restarts the speed at speed and the wrap count at zero, so each spin begins
    /// slow.
    /// </summary>
    public bool spin
    {
        set
        {
            speedInCode = speed;
            _spin = value;
            count = 0;
        }
        get { return _spin; }
    }
    public bool auto_quay = false;
    public bool isAuto = false;

    public float background_height;
    public int background_count;
    public float delayTime;
    public float timeDelta;
    /// <summary>
    /// Cell wraps since the spin started; it is the only clock for the speed-up, slowdown and stop
    /// stages.
    /// </summary>
    public int count;

    public float _time_spin;
    private TrungPhatLoc trungPhatLoc;
    // Use this for initialization
    void Start()
    {
        speedInCode = speed;
        trungPhatLoc = FindObjectOfType<TrungPhatLoc>();
        for (int i = 0; i < arrItemCell.Length; i++)
        {
            // Random.Range with int bounds excludes the upper bound, so every index falls inside
            // SpriteItem when it is not empty.
            arrItemCell[i].imgIcon.sprite = trungPhatLoc.SpriteItem[Random.Range(0, trungPhatLoc.SpriteItem.Length)];
        }
        _time_spin = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (_spin)
        {
            StartSpinAnim();
        }
    }

    public void StartSpinAnim()
    {
        // Grows the speed by a seventeenth each frame, so it rises geometrically: 100 becomes
        // about 105.9, then 112.1.
        speedInCode += speedInCode / 17;
        if (count >= 13 && count < 20)
        {
            // From wrap 13 to 19 a twelfth comes off after the increase, a net factor near 0.97
            // per frame, so the reel slows.
            speedInCode -= speedInCode / 12;
            if (count > 15)
            {
                // Runs on every frame while count is 16 to 19, not just once.
                trungPhatLoc.setResult();
            }
        }
        if (count >= 20)
        {
            StartFinishAnim();
        }
        if (_spin)
        {
            setScrolling();
        }
    }

    public void StartFinishAnim()
    {
        // Waits until cell 6 has scrolled to 250 or below before snapping; until then the reel
        // keeps scrolling.
        if (arrItemCell[6].GetComponent<RectTransform>().localPosition.y <= 250)
        {
            Vector3 new_pos1 = new Vector3(0, 110, 0);

            Vector3 new_pos2 = new Vector3(0, 25, 0);

            Vector3 new_pos3 = new Vector3(0, -60, 0);

            Vector3 new_pos4 = new Vector3(0, -145, 0);
            arrItemCell[3].transform.DOLocalMove(new_pos1, 1, true).SetEase(Ease.OutBounce);
            arrItemCell[4].transform.DOLocalMove(new_pos2, 1, true).SetEase(Ease.OutBounce);
            arrItemCell[5].transform.DOLocalMove(new_pos3, 1, true).SetEase(Ease.OutBounce);
            arrItemCell[6].transform.DOLocalMove(new_pos4, 1, true).SetEase(Ease.OutBounce).OnComplete(delegate
            {
                trungPhatLoc.StartAnimFinish();
            });
            // Clearing spin stops Update from scrolling, so only the tweens move the cells and the
            // snap happens once per spin.
            spin = false;
            count = 0;
            timeDelta = 0;
            arrItemCell[0].GetComponent<RectTransform>().localPosition = new Vector2(0, 365);
            arrItemCell[1].GetComponent<RectTransform>().localPosition = new Vector2(0, 280);
            arrItemCell[2].GetComponent<RectTransform>().localPosition = new Vector2(0, 195);
        }
    }

    IEnumerator SetIsSpining()
    {
        yield return new WaitForSeconds(0.5f);
    }

    private void setScrolling()
    {
        for (int i = 0; i < arrItemCell.Length; i++)
        {
            arrItemCell[i].transform.Translate(Vector3.down * speedInCode * Time.deltaTime);
            Vector3 pos = arrItemCell[i].GetComponent<RectTransform>().localPosition;
            // A cell below -background_height jumps up by the whole strip: with height 85 and 5
            // cells, one at -90 moves to 335.
            if (pos.y < -background_height)
            {
                pos.y += (background_height * background_count);
                arrItemCell[i].GetComponent<RectTransform>().localPosition = pos;
                count += 1;
            }
        }
    }
}
