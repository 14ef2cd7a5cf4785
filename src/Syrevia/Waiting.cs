using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/*
 * File: Waiting.cs
 * Script này sẽ hiển thị waiting icon lên màn hình
*/
namespace Syrevia
{
    public class Waiting : MonoBehaviour
    {  
        // sets.. to singleton
        private static Waiting m_Instance;
        /// <summary>
        /// First access instantiates the WaitingCanvas prefab and expects the Waiting component on
        /// the first child's first child, with an Image on that same object.
        /// </summary>
        private static Waiting Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    // Instance icon loading
                    Canvas canvas = GameObject.Instantiate(Resources.Load<Canvas>("Prefaps/GameEffect/WaitingCanvas"));
                    canvas.name = "WaitingCanvas";

                    // Get instance
                    m_Instance = canvas.transform.GetChild(0).GetChild(0).GetComponent<Waiting>();
                    sprite = m_Instance.gameObject.GetComponent<Image>();
                }
                return m_Instance;
            }
        }
        private static Image sprite;
        private static Coroutine cWaiting;
        
        // hàm start waiting icon
        public static void Start()
        {
            Instance.startWaiting();
        }

        // hàm stop waiting icon
        public static void Stop()
        {
            Instance.stopWaiting();
        }

        // hàm stop waiting icon
        private void stopWaiting()
        {
            if (cWaiting != null)
            {
                StopCoroutine(cWaiting);
            }
            // Hiding the parent also stops the object's coroutines; the handle is cleared by
            // stopping it first.
            transform.parent.gameObject.SetActive(false);
        }

        // hàm start waiting icon
        private void startWaiting()
        {
            // Đảm bảo Waiting là phần tử cuối cùng để nó luôn hiển thị trên cùng
            gameObject.transform.parent.parent.SetAsLastSibling();

            // Stopping the old coroutine first stops two rotations running at once when Start is
            // called twice.
            if (cWaiting != null)
            {
                StopCoroutine(cWaiting);
            }
            transform.parent.gameObject.SetActive(true);
            cWaiting = StartCoroutine(waiting()); 
        }

        // Hàm xử lý góc quay mỗi lần update trạng thái
        private IEnumerator waiting()
        {
            while (true)
            {
                // Xoay 1 vị trí theo trục z
                sprite.GetComponent<Transform>().Rotate(0, 0, -10);
                yield return null;
            } 
        }
    }
}
