/*
 * Each instance is one garage slot. Ownership is a PlayerPrefs int of 1 stored under the slot's
 * object name, and the selected car is the sibling index stored under "lastCarUsedIndex", which
 * indexes both CarsInShop and CarsInGame. Slot names must therefore be "0", "1" and so on,
 * matching their list positions, and sibling order must match list order. Start, buying, reward
 * unlocks and choosing all rebuild the shop icons and the single active in-game car from
 * PlayerPrefs. Slots named "1" and "2" unlock through UIData's reward flow instead of money.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopAnVehicle : MonoBehaviour
{
    public List<ShopAnVehicle> CarsInShop;
    public List<GameObject> CarsInGame;
    public GameObject GarageMenu;


    public int Price;
    public Text PriceText;
    public GameObject choose;
    public GameObject unchoose;
    public GameObject nomoney;
    public GameObject buysurepanel;
    public GameObject pandingpanel;
    int lastCarUsedIndex;

    void Start()
    {
        // Slot "0" is always marked owned, so a fresh save has a usable car at the default index
        // 0.
        PlayerPrefs.SetInt("0", 1);
        if (PlayerPrefs.GetInt(transform.name) == 1)
        {
            // An owned slot costs nothing and hides its price.
            Price = 0;
            PriceText.gameObject.SetActive(false);
            choose.SetActive(true);
        }
        else
        {
            PriceText.text = Price + " $";
        }
        // Every in-game car is deactivated first, then only the stored selection is activated; a
        // missing key reads as 0.
        for(int i=0;i<CarsInGame.Count;i++)
        {
            CarsInGame[i].SetActive(false);
        }
        CarsInGame[PlayerPrefs.GetInt("lastCarUsedIndex")].SetActive(true);
        for(int i=0;i<CarsInShop.Count;i++)
        {
            if (PlayerPrefs.GetInt(i.ToString()) == 1)
            {
                CarsInShop[i].PriceText.text = 0 + " $";
                CarsInShop[i].PriceText.gameObject.SetActive(false);
                // Only slots 1 and 2 hide child 4 once owned, matching the reward-unlock slots in
                // ShopThisCar.
                if (i == 1 || i == 2)
                {
                    CarsInShop[i].transform.GetChild(4).gameObject.SetActive(false);
                }
                CarsInShop[i].choose.SetActive(true);
            }
        }
        // unchoose is turned on for the selected slot only, marking it as the current car.
        CarsInShop[PlayerPrefs.GetInt("lastCarUsedIndex")].unchoose.SetActive(true);
    }

    public void ShopThisCar()
    {
        // For slots "1" and "2", UIData's ShowAdXX calls viewsuccess immediately, which marks the
        // slot owned, so the selection block below also runs.
        if (transform.name == "1" ||transform.name == "2")
        {
            print("看视频购买车");
            UIData._Instance.viewstate = 1;
            UIData._Instance.viewnode = this.gameObject;
            UIData._Instance.ShowAdXX();


        }
        else if (transform.name == "5")
        {
            print("签到获得");
        }else {

            if (PlayerPrefs.GetInt(transform.name) == 0)
            {
                // A price equal to Money is allowed; with Money 300 and Price 250, 50 remains.
                if (Price <= PlayerPrefs.GetInt("Money"))
                {
                    print("购买");
                    PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") - Price);
                    for (int i = 0; i < CarsInGame.Count; i++)
                    {
                        CarsInGame[i].SetActive(false);
                    }
                    CarsInGame[PlayerPrefs.GetInt("lastCarUsedIndex")].SetActive(true);
                    PlayerPrefs.SetInt(transform.name, 1);
                    for (int i = 0; i < CarsInShop.Count; i++)
                    {
                        if (PlayerPrefs.GetInt(i.ToString()) == 1)
                        {
                            CarsInShop[i].PriceText.text = 0 + " $";
                            CarsInShop[i].choose.SetActive(true);
                          

                        }
                    }
                    // The sibling index becomes the new selection, so it must equal this slot's
                    // position in both lists.
                    lastCarUsedIndex = transform.GetSiblingIndex();
                    PlayerPrefs.SetInt("lastCarUsedIndex", lastCarUsedIndex);
                    CarsInShop[PlayerPrefs.GetInt("lastCarUsedIndex")].unchoose.SetActive(true);

                }else
                {
                    // Not enough money: an ad is requested and the nomoney panel opens, with
                    // ownership left unchanged.
                    print("金币不足");
                    UIData._Instance.ShowAd("show");
                    nomoney.SetActive(true);
                }
            }
        }
        // Runs for any owned slot, whether it was owned before this tap or just bought, and makes
        // it the selected car. Owned slots get choose on and unchoose off, then only the new
        // selection's unchoose is turned on.
        if (PlayerPrefs.GetInt(transform.name) == 1)
        {
            for (int i = 0; i < CarsInShop.Count; i++)
            {
                if (PlayerPrefs.GetInt(i.ToString()) == 1)
                {
                    CarsInShop[i].PriceText.text = 0 + " $";
                    CarsInShop[i].choose.SetActive(true);
                    CarsInShop[i].unchoose.SetActive(false);
                }
            }
        

            lastCarUsedIndex = transform.GetSiblingIndex();
            PlayerPrefs.SetInt("lastCarUsedIndex", lastCarUsedIndex);
            for (int i = 0; i < CarsInGame.Count; i++)
            {
                CarsInGame[i].SetActive(false);
            }
            CarsInGame[PlayerPrefs.GetInt("lastCarUsedIndex")].SetActive(true);
            CarsInShop[PlayerPrefs.GetInt("lastCarUsedIndex")].unchoose.SetActive(true);
        }
        
    }

    /// <summary>
    /// Performs the same selection as the end of ShopThisCar without buying; tapping an unowned
    /// slot does nothing.
    /// </summary>
    public void choosecar()
    {
        if (PlayerPrefs.GetInt(transform.name) == 1)
        {
            for (int i = 0; i < CarsInShop.Count; i++)
            {
                if (PlayerPrefs.GetInt(i.ToString()) == 1)
                {
                    CarsInShop[i].PriceText.text = 0 + " $";
                    CarsInShop[i].choose.SetActive(true);
                    CarsInShop[i].unchoose.SetActive(false);
                }
            }


            lastCarUsedIndex = transform.GetSiblingIndex();
            PlayerPrefs.SetInt("lastCarUsedIndex", lastCarUsedIndex);
            for (int i = 0; i < CarsInGame.Count; i++)
            {
                CarsInGame[i].SetActive(false);
            }
            CarsInGame[PlayerPrefs.GetInt("lastCarUsedIndex")].SetActive(true);
            CarsInShop[PlayerPrefs.GetInt("lastCarUsedIndex")].unchoose.SetActive(true);
        }
    }
    /// <summary>
    /// Starts the reward path with viewstate 1, which UIData routes back to viewsuccess on this
    /// object.
    /// </summary>
    public void view()
    {
        print("看视频");
        UIData._Instance.viewstate = 1;
        UIData._Instance.viewnode = this.gameObject;
        UIData._Instance.ShowAdXX();

    }
    /// <summary>
    /// Grants the slot without payment, hides its child 4, then selects it the same way choosecar
    /// does.
    /// </summary>
    public void viewsuccess()
    {
                CarsInGame[PlayerPrefs.GetInt("lastCarUsedIndex")].SetActive(true);
                    PlayerPrefs.SetInt(transform.name, 1);
        transform.GetChild(4).gameObject.SetActive(false);
                    for (int i = 0; i < CarsInShop.Count; i++)
                    {
                        if (PlayerPrefs.GetInt(i.ToString()) == 1)
                        {
                           CarsInShop[i].PriceText.text = 0 + " $";
                            CarsInShop[i].choose.SetActive(true);
                          CarsInShop[i].unchoose.SetActive(false);
                     }
                    }
                    lastCarUsedIndex = transform.GetSiblingIndex();
                    PlayerPrefs.SetInt("lastCarUsedIndex", lastCarUsedIndex);
                    for (int i = 0; i < CarsInGame.Count; i++)
                    {
                        CarsInGame[i].SetActive(false);
                    }
                    CarsInGame[PlayerPrefs.GetInt("lastCarUsedIndex")].SetActive(true);
                    CarsInShop[PlayerPrefs.GetInt("lastCarUsedIndex")].unchoose.SetActive(true);
   

    }
}
