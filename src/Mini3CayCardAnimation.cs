/*
 * Scrolls three child cards downward like a reel. While time is positive, Update waits for
 * delayTime and then calls CardAni every frame, which moves all three cards and, after each fall
 * of one offset, lifts a card above the others and decrements time. At zero the reel stops and
 * only one card stays visible. OnDisable zeroes time and restores the positions recorded in Start,
 * so a caller starts a spin by setting time to a positive count.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mini3CayCardAnimation : MonoBehaviour
{

    [SerializeField]
    List<RectTransform> ListCard;

    public float speedCard;

    RectTransform pos1;

    RectTransform pos2;

    RectTransform pos3;

    float offset;

    RectTransform rect;

    Vector3 pos;

    int SwapCard;

    List<Vector3> listPosStart = new List<Vector3>();
    public int timeToLoop;
    /// <summary>
    /// Number of card lifts left; Update animates only while it is above zero.
    /// </summary>
    public int time;

    private float speed;

    public float delayTime;
    // thời gian chờ trước khi xổ ra
    private float timer;

    /// <summary>
    /// Set on the first frame that time is positive and not cleared here, so after any spin a
    /// stopped reel shows only card 1 at the fixed y.
    /// </summary>
    private bool checkQuay;

    void Start()
    {
        time = 0;
        speed = speedCard;
        rect = GetComponent<RectTransform>();
        ListCard = new List<RectTransform>();
        LoadAllChild();
        SwapCard = 1;
        // Needs at least three children, because fewer throws here; pos keeps the middle card's
        // start position as the reference for the lift threshold.
        pos1 = ListCard[0].GetComponent<RectTransform>();
        pos2 = ListCard[1].GetComponent<RectTransform>();
        pos3 = ListCard[2].GetComponent<RectTransform>();
        pos = pos2.localPosition;
        for (int i = 0; i < 3; i++)
        {
            listPosStart.Add(ListCard[i].localPosition);
        }
        // Vertical gap between cards: with pos2 at y 0 and pos3 at y 100, offset is 100, the
        // distance the reel falls before each lift.
        offset = pos3.localPosition.y - pos2.localPosition.y;
    }

    void OnDisable()
    {
        time = 0;
        for (int i = 0; i < 3; i++)
        {
            ListCard[i].localPosition = listPosStart[i];
        }
    }

    void Update()
    {
        if (time <= 0)
        {
            timer = 0;
            // xử lý issue: hiệu ứng thư đã hiện ra đủ 3 lá
            if (!checkQuay)
            {
                ListCard[1].gameObject.SetActive(true);
                ListCard[2].gameObject.SetActive(false);
                
            }
            else
            {
                ListCard[0].gameObject.SetActive(false);
                ListCard[2].gameObject.SetActive(false);
                ListCard[1].gameObject.SetActive(true);
                ListCard[1].localPosition = new Vector3(ListCard[2].localPosition.x, -186, ListCard[2].localPosition.z);
            }


            speed = 0;
        }
        else
        {
            timer += Time.deltaTime;
            if (timer > delayTime)
            {
                CardAni();
                ListCard[0].gameObject.SetActive(true);
                ListCard[1].gameObject.SetActive(true);
                ListCard[2].gameObject.SetActive(true);
                speed = speedCard;
            }
            checkQuay = true;
        }
    }



    void CardMove(RectTransform myRect)
    {
        // Uses speedCard scaled by frame time, so the fall rate does not depend on frame rate.
        myRect.localPosition = new Vector3(myRect.localPosition.x, myRect.localPosition.y - speedCard * Time.deltaTime, myRect.localPosition.z);
    }
    public void CardAni()
    {
        CardMove(pos1);
        CardMove(pos2);
        CardMove(pos3);

        RectTransform temp;
        // Each time the middle card has fallen one offset below its start, one card moves above
        // another and `time` drops by one; SwapCard cycles 1→2→3 so each card is recycled in turn,
        // with pos2, pos3, pos1 in the middle.
        if ((SwapCard == 1 ? pos2 : (SwapCard == 2 ? pos3 : pos1)).localPosition.y < pos.y - offset)
        {

            // With pos.y 0 and offset 100, case 1 fires once pos2 is below -100 and places pos1 at
            // pos3's y plus 100, one gap above pos3.
            switch (SwapCard)
            {
                case 1:
                    time--;
                    SwapPos(pos1, pos3);
                    temp = pos1;
                    SwapCard++;
                    break;

                case 2:
                    time--;
                    temp = pos2;
                    SwapPos(pos2, pos1);
                    SwapCard++;
                    break;
                case 3:
                    time--;
                    temp = pos3;
                    SwapPos(pos3, pos2);
                    SwapCard = 1;
                    break;
            }

            
        }
    }

    void LoadAllChild()
    {
        foreach (RectTransform item in rect)
        {
            ListCard.Add(item);
            
        }
    }

    public void SwapPos(RectTransform rect1, RectTransform rect2)
    {
        rect1.localPosition = new Vector3(rect2.localPosition.x, rect2.localPosition.y + offset, rect2.localPosition.z);
    }
}
