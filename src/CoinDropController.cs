/*
 * Fills coins with twenty copies of CoinSample under the same parent when the component starts,
 * each placed at random near the sample.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoinDropController : MonoBehaviour
{
    public GameObject CoinSample;
    public List<CoinChild> coins;
    void Start()
    {
        InitCoins();
    }

    void InitCoins()
    {
        // Twenty copies of CoinSample, scattered around it.
        coins = new List<CoinChild>(20);

        for (int i = 0; i < 20; i++)
        {
            coins.Add(Instantiate(CoinSample, CoinSample.transform.parent).GetComponent<CoinChild>());
            var position = coins[i].transform.localPosition;
            // x may differ from the sample's by up to 100, y only by 2, and z not at all.
            position.Set(Random.Range(CoinSample.transform.localPosition.x - 100, CoinSample.transform.localPosition.x + 100), Random.Range(CoinSample.transform.localPosition.y - 2, CoinSample.transform.localPosition.y + 2), CoinSample.transform.localPosition.z);
            coins[i].transform.localPosition = position;
        }
    }

}
