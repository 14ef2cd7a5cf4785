/*
 * Spins the wheel object loop so that it lands on segment number, which must be set before
 * ClickButton. ClickButton resets the wheel and hover markers, sets a target of ten full turns
 * plus 30 degrees per segment, and picks a constant deceleration that would bring the start speed
 * to zero exactly at that target. FixedUpdate then turns the wheel each step. Near the target, or
 * after 6 seconds, it hands off to a DOTween bounce to the exact segment angle, then fills the
 * prize texts. Noti follows 1.5 seconds later and shows the result panel and re-enables btnSelect.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
public class RoulleteGamecontrol : MonoBehaviour
{
    /// <summary>
    /// ClickButton reads hover[0] to hover[11], so the serialized array needs at least 12 entries.
    /// </summary>
    public GameObject[] hover = new GameObject[12];
   
    public GameObject loop;
    public GameObject panelTB;
    public GameObject giftDialog;
    public Button btnSelect;

    public bool dkquay;
    public bool dk;
    public int number;

    private float duration = 0f;
    private float playtime = 5f;
    private int curIndex = 0;
    private const float SPEED = 2000f;
    private const float TIME_ROTATE = 5f;

    public static RoulleteGamecontrol instance;
    private float acceleration;
    private bool isPrepareStop = false;
    public bool clickButton = false;
    public float angleDistance;
    public float curAngle;
    public float curSpeed;

    public Text txtCardxu;
    public Text txtTbxu;

    void Start()
    {
        instance = this;
        dk = true;
    }

    void FixedUpdate()
    {
        if (dkquay)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the speed and the
            // angle advance by the physics timestep.
            duration += Time.deltaTime;
            curSpeed = SPEED + acceleration * duration;
            loop.transform.Rotate(Vector3.forward, curSpeed * Time.deltaTime);
            // With number 3 the target is 3690 degrees, and the hand-off comes once curAngle
            // reaches 3630, when the speed has dropped to about 255 degrees per second. The 6
            // second check only applies if that angle is not reached first. The test reads
            // curAngle before this step's advance is added.
            if (curAngle >= (angleDistance - 60) || duration >= 6)
            {
                Debug.Log("curSpeedNow: " + curSpeed);
                dkquay = false;
                // The tween sets an absolute local z of 30*number, so the final pose depends only
                // on number and not on where the free spin stopped; number 12 gives 360, the same
                // pose as 0.
                loop.transform.DOLocalRotate(new Vector3(0f, 0f, 30 * number), 1.5f).SetEase(Ease.OutBounce).OnComplete(() =>
                {
                    // Invoke looks up the method by its string name, so renaming Noti breaks the
                    // delayed panel without a compile error.
                    Invoke("Noti", 1.5f);
                    SetCard();
                });
            }
            curAngle += curSpeed * Time.deltaTime;
        }
    }

    public void ClickButton()
    {
        if (!dkquay)
        {
            // The rotation is reset to zero so curAngle, which starts at 0, tracks the wheel's
            // real angle during the spin.
            loop.transform.localRotation = Quaternion.EulerRotation(0f, 0f, 0f);
            for (int i=0;i<12;i++)
            {
                hover[i].SetActive(false);
            }
            curAngle = 0;
            isPrepareStop = false;
            duration = 0;
            // For number 3: 3600 + 90 = 3690 degrees.
            angleDistance = 360f * 10f + getAngleByIndex(number);
            // From v² = 2ad: -(2000²)/(2·3690) ≈ -542 degrees per second squared, so the speed
            // would reach zero after about 3.69 seconds.
            acceleration = -Mathf.Pow(SPEED, 2) / (2 * angleDistance);
            Debug.Log(angleDistance);
            Debug.Log(acceleration);
            dkquay = true;
            clickButton = false;
        }
    }

    /// <summary>
    /// Returns i+1 for the first i whose boundary i*30 exceeds the angle: 45 gives 3, 0 gives 2,
    /// and any angle from 330 up gives 0.
    /// </summary>
    int getIndexByAngle(float angle)
    {
        int index = 0;
        for (int i = 0; i < 12; i++)
        {
            if (angle < i * 30)
            {
                index = i + 1;
                break;
            }
        }
        return index;
    }

    float getAngleByIndex(int Index)
    {
        return Index * 30;
    }

    /// <summary>
    /// Lights hover[number] only for number 0 to 11, so 12 lights nothing.
    /// </summary>
    void Result()
    {
        for (int i = 0; i < 12; i++)
        {
            if(number==i)
            {
                hover[i].SetActive(true);
            }
        }
    }
    void Noti()
    {
        // Segment 4 skips the result panel, but btnSelect is re-enabled in every case.
        if (number != 4)
        {
            panelTB.SetActive(true);
        }
        btnSelect.interactable = true;
    }

    void SetCard()
    {
        // Values outside 1 to 12 leave both texts as they were.
        switch (number)
        {
            case 1:
                txtCardxu.text = "100K Sao";
                txtTbxu.text = "Bạn đã quay được 100K Sao";
                break;
            case 2:
                txtCardxu.text = "1000 Sao";
                txtTbxu.text = "Bạn đã quay được 1000 Sao";
                break;
            case 3:
                txtCardxu.text = "20.000 Sao";
                txtTbxu.text = "Bạn đã quay được 20.000 Sao";
                break;
            case 4:
                txtCardxu.text = "Ko trúng";
                txtTbxu.text = "Chúc bạn may mắn lần sau";
                break;
            case 5:
                txtCardxu.text = "150 Sao";
                txtTbxu.text = "Bạn đã quay được 150 Sao";
                break;
            case 6:
                txtCardxu.text = "100 Sao";
                txtTbxu.text = "Bạn đã quay được 100 Sao";
                break;
            case 7:
                txtCardxu.text = "300 Sao";
                txtTbxu.text = "Bạn đã quay được 300 Sao";
                break;
            case 8:
                txtCardxu.text = "Ko trúng";
                txtTbxu.text = "Chúc bạn may mắn lần sau";
                break;
            case 9:
                txtCardxu.text = "10.000 Sao";
                txtTbxu.text = "Bạn đã quay được 10.000 Sao";
                break;
            case 10:
                txtCardxu.text = "2.000 Sao";
                txtTbxu.text = "Bạn đã quay được 2.000 Sao";
                break;
            case 11:
                txtCardxu.text = "200 Sao";
                txtTbxu.text = "Bạn đã quay được 200 Sao";
                break;
            case 12:
                txtCardxu.text = "Thêm lượt";
                txtTbxu.text = "Bạn được nhận thêm 1 lượt quay";
                break;
        }
    }
}
