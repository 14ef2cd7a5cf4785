 /*
  * Represents one message on the ticker. TextRunnerLoop.CreateTextRun copies a queued broadcast's
  * fields into this component, then calls SetupText. SetupText colours the text by type, keeps the
  * notify image hidden and picks a scroll speed from the priority.
  */
 using UnityEngine;
 using UnityEngine.UI;

 using TELRINIA.Utility;

 public class TextRunItem : MonoBehaviour
 {
     public Text txtMessage;
     public Button btnAction;
     public Image imgNotify;

     public LifeCycle lifeCycle;
     public BroadcastType Type;
     public string message;
     public BroadcastPriority order;
     public GameObject evenDialog;



     public float speed;

     public string eventID;

     void Start()
     {

     }

     public void SetupText()
     {
         // All three branches hide imgNotify, so the image is never shown by this method.
         switch (Type)
         {
             case BroadcastType.Alert:
                 txtMessage.color = Color.red;
                 imgNotify.gameObject.SetActive(false);
                 break;
             case BroadcastType.Event:
                 txtMessage.color = Config.HIGHLIGHT_COLOR;
                 imgNotify.gameObject.SetActive(false);
                 // Only Event turns the button on. Other types leave interactable as the prefab
                 // set it.
                 btnAction.interactable = true;
                 break;
             default:
                 txtMessage.color = Color.white;
                 imgNotify.gameObject.SetActive(false);
                 break;
         }

         // This overwrites the speed copied from the queued item. TextRunnerLoop then eases toward
         // it at 0.02 units per frame per speed unit, so an urgent message moves at 1.28 per frame
         // against 2.56 for others.
         switch (order)
         {
             case BroadcastPriority.Immediately:
                 speed = 64;
                 break;
             default:
                 speed = 128;
                 break;
         }

         txtMessage.text = message;
     }
     public void OnClick()
     {
         // Only Event entries respond. The ID is appended to the log text with no separator.
         if (Type == BroadcastType.Event)
         {
             Debug.Log("Click Even" + eventID);
         }
     }

 }
