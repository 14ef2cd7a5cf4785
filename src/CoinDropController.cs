using System.Collections.Generic;
using UnityEngine;

public class CoinDropController : MonoBehaviour
{
    public GameObject CoinSample;
    public List<CoinChild> coins;
    void Start()
    {
        inItCoins();
    }

    void inItCoins()
    {
        // The argument sets only capacity, so the list is empty and coins[i] throws on the first
        // pass. position is also a copy that is never written back.
        coins = new List<CoinChild>(20);

        for (int i = 0; i < 20; i++)
        {
            var position = coins[i].transform.localPosition;
            var corr = CoinSample.transform.localPosition;
            position.Set(Random.Range(corr.x - 100, CoinSample.transform.localPosition.x + 100), Random.Range(CoinSample.transform.localPosition.y - 2, CoinSample.transform.localPosition.y + 2), CoinSample.transform.localPosition.z);
        }
    }

}
