/*
 * Drives a three-card vertical reel made from a RectTransform's first three children. The children
 * scroll down together, and each time the watched card passes a threshold one card is lifted back
 * above the others, so the reel appears to loop. OnEnable captures the children and their start
 * positions once, and restores those positions on every enable. Update scrolls only while time is
 * above zero and after delayTime has elapsed. Each wrap decrements time, and when it reaches zero
 * after a spin, only the middle card stays visible.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardANimation : MonoBehaviour
{

    [SerializeField]
    public List<RectTransform> ListCard;
    public float speedCard;
    /// <summary>
    /// pos1, pos2 and pos3 alias the first three children in child order, and CardAni cycles which
    /// of them is watched and which is moved.
    /// </summary>
    RectTransform pos1, pos2, pos3;
    float offset;
   
    RectTransform rect;
    Vector3 pos;
    /// <summary>
    /// Cycles 1, 2, 3 and wraps back to 1 after case 3 in CardAni.
    /// </summary>
    int SwapCard;
    public int timeToLoop;
    public int time;
    float speed;
    public float delayTime;
    float timer;
    List<Vector3> listPosStart;
    /// <summary>
    /// checkStart makes the setup in OnEnable run once; checkQuay records that a spin has run,
    /// which switches the idle branch of Update from showing cards to showing a single card.
    /// </summary>
    bool checkQuay,checkStart;

    MiniPokerCardManager miniPoker;
    void Start()
    {
        Debug.Log("start");
        time = 0;
        speed = speedCard;
        miniPoker = FindObjectOfType<MiniPokerCardManager>();
    }
    private void OnEnable()
    {

         Debug.Log("enable");
        time = 0;

        if (!checkStart)
        {
            checkStart = true;


             rect = GetComponent<RectTransform>();
            ListCard = new List<RectTransform>();
            listPosStart = new List<Vector3>();
            LoadAllChild();
            SwapCard = 1;
            // Needs at least three children, or this indexing throws.
            pos1 = ListCard[0].GetComponent<RectTransform>();
            pos2 = ListCard[1].GetComponent<RectTransform>();
            pos3 = ListCard[2].GetComponent<RectTransform>();

            for (int i = 0; i < 3; i++)
            {
                listPosStart.Add(ListCard[i].localPosition);
            }




            pos = pos2.localPosition;

            // Example: pos2.y 0 and pos3.y 105 give offset 100, so CardAni wraps once the watched
            // card drops below y -100.
            offset = pos3.localPosition.y - pos2.localPosition.y - 5;

            Debug.Log("offset : " + offset);



        }
        for (int i = 0; i < 3; i++)
        {
            ListCard[i].localPosition = listPosStart[i];

        }



    }
    void Update()
    {

        if (time <= 0)
        {
            if (!checkQuay)
            {
                ListCard[1].gameObject.SetActive(true);
                ListCard[2].gameObject.SetActive(true);
            }
            else
            {
                
                // Clearing timer here makes the next spin wait delayTime again.
                timer = 0;
                ListCard[0].gameObject.SetActive(false);
                ListCard[2].gameObject.SetActive(false);
                ListCard[1].gameObject.SetActive(true);
                ListCard[1].localPosition = new Vector3(ListCard[2].localPosition.x, -160, ListCard[2].localPosition.z);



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
        myRect.localPosition = new Vector3(myRect.localPosition.x, myRect.localPosition.y - speedCard * Time.deltaTime, myRect.localPosition.z);
    }

    public void CardAni()
    {
        CardMove(pos1);
        CardMove(pos2);
        CardMove(pos3);
        // SwapCard 1, 2, 3 has pos2, pos3, pos1 in the middle.
        RectTransform tempRect = SwapCard == 1 ? pos2 : (SwapCard == 2 ? pos3 : pos1);
        if (tempRect.localPosition.y < (pos.y - offset))
        {


            switch (SwapCard)
            {
                case 1:
                    // Each wrap counts down time, so time is the number of card steps left in the
                    // spin.
                    time--;
                    SwapPos(pos1, pos3);
                    tempRect = pos1;
                    SwapCard++;
                    break;

                case 2:
                    time--;
                    tempRect = pos2;
                    SwapPos(pos2, pos1);
                    SwapCard++;
                    break;

                case 3:
                    time--;
                    tempRect = pos3;
                    SwapPos(pos3, pos2);
                    SwapCard = 1;
                    break;
            }








        }
    }

    void LoadAllChild()
    {
        foreach (RectTransform childTransform in rect)
        {
            ListCard.Add(childTransform);
        }
    }


    public void SwapPos(RectTransform rect1, RectTransform rect2)
    {
        // Keeps rect2's x and z and places rect1 offset units from rect2 on y.
        rect1.localPosition = new Vector3(rect2.localPosition.x, rect2.localPosition.y + offset, rect2.localPosition.z);
    }
}
