/*
 * Runs a shop popup. Show clears the three purchase-status overlays and pops the panel in with a
 * scale sequence. It then shakes the panel and every item, preloads an interstitial through
 * IronSourceControl and reports the panel to AndroidControl. BuyProduct shows the purchasing
 * overlay and passes the product id to IAPManager. ShowBuySuccessfully or ShowBuyFailed then
 * replaces the panel with a result overlay. Hide shrinks the panel, resets itemIndex, and in its
 * end callback deactivates the popup and asks for an interstitial.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class GameShopping : MonoBehaviour
{

    [SerializeField]
    private Transform panel;
    [SerializeField]
    private Image bgImage;
    [SerializeField]
    private Sprite bgSprite;
    [SerializeField]
    private Sprite bgShortSprite;
    [SerializeField]
    private List<GameObject> ShoppingItemList;
    
    [SerializeField]
    private GameObject purchasingGameObject;
    [SerializeField]
    private GameObject purchasedGameObject;
    [SerializeField]
    private GameObject purchasefailedGameObject;
    [SerializeField]
    private Image waitImage;

    [Header("Purchase")]
    [SerializeField]
    private Image CoinsImage;
    [SerializeField]
    private Image adsImage;
    [SerializeField]
    private Text IconText;

    private int itemIndex;
    /// <summary>
    /// Duration in seconds of each item's scale-up in DelayShowPanel.
    /// </summary>
    private float speed = 0.08f;

    private float z;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // z falls by 250 per second, so the wait spinner makes one full turn about every 1.44 s. A
        // negative z angle turns a UI element clockwise.
        z -= Time.deltaTime * 250f;
        if (z > 360f)
        {
            z -= 360f;
        }
        waitImage.GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 0, z);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        panel.gameObject.SetActive(true);
        purchasingGameObject.gameObject.SetActive(false);
        purchasedGameObject.gameObject.SetActive(false);
        purchasefailedGameObject.gameObject.SetActive(false);

        // Same pop-in timing as the other popups: 1.05, 0.9, then 1 over 0.35 s. The panel and
        // each item shake only after the panel has settled.
        DG.Tweening.Sequence sequence = DOTween.Sequence();
        sequence.Append(panel.GetComponent<RectTransform>().DOScale(Vector3.one * 1.05f, 0.2f));
        sequence.Append(panel.GetComponent<RectTransform>().DOScale(Vector3.one * 0.9f, 0.1f));
        sequence.Append(panel.GetComponent<RectTransform>().DOScale(Vector3.one, 0.05f));
        sequence.AppendCallback(() =>
        {
            panel.GetComponent<RectTransform>().DOShakeScale(0.5f, Vector3.one * 0.02f, 10, 90, true);
            ShoppingItemList.ForEach((go) =>
            {
                go.GetComponent<RectTransform>().DOShakeScale(0.5f, Vector3.one * 0.03f, 10, 90, true);
            });
        });

        IronSourceControl.Instance.LoadInterstitial();

        AndroidControl.Instance.SetGameEPanelState(AndroidControl.EPanel.GameShopping);
    }

    /// <summary>
    /// Needs at least two items. False selects the short background at y 35 and shows only item 1
    /// of the first, second and last. True selects the long background at y -10 and shows the first
    /// and last but hides item 1. With exactly two items the last item is item 1, so the final
    /// SetActive call wins: item 1 ends active for false and inactive for true.
    /// </summary>
    public void UpdateRewardedButton(bool isShow)
    {
        if (!isShow)
        {
            bgImage.sprite = bgShortSprite;
            // SetNativeSize resizes the rect to the sprite's pixel size, so the two backgrounds
            // can differ in height.
            bgImage.SetNativeSize();
            bgImage.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 35);
            ShoppingItemList[ShoppingItemList.Count - 1].gameObject.SetActive(false);
            ShoppingItemList[0].gameObject.SetActive(false);
            ShoppingItemList[1].gameObject.SetActive(true);
        }
        else
        {
            bgImage.sprite = bgSprite;
            bgImage.SetNativeSize();
            bgImage.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -10);
            ShoppingItemList[ShoppingItemList.Count - 1].gameObject.SetActive(true);
            ShoppingItemList[0].gameObject.SetActive(true);
            ShoppingItemList[1].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Scales items to full size one at a time, dt apart. The shared counter itemIndex is reset to
    /// 0 by Hide.
    /// </summary>
    private IEnumerator DelayShowPanel(float dt)
    {
        if (itemIndex < ShoppingItemList.Count)
        {
            yield return new WaitForSeconds(dt);

            // With four items and dt 0.1, the last item starts scaling at 0.4 s and is full size
            // at about 0.48 s.
            ShoppingItemList[itemIndex].GetComponent<RectTransform>().DOScale(Vector3.one, speed);
            itemIndex++;

            StartCoroutine(DelayShowPanel(dt));
        }

    }

    public void BuyProduct(string productId)
    {
        AudioControl.Instance.PlaySound(AudioControl.EAudioClip.ButtonClick_SFX);
        // The purchasing overlay stays up until ShowBuySuccessfully, ShowBuyFailed or the next
        // Show clears it.
        purchasingGameObject.gameObject.SetActive(true);

        IAPManager.Instance.BuyProductID(productId);
    }

    public void ShowBuySuccessfully(string getCoins = "")
    {
        purchasingGameObject.gameObject.SetActive(false);
        panel.gameObject.SetActive(false);

        // A non-empty coin string shows the coin icon and its text. Null or empty shows the ads
        // image instead.
        if (!string.IsNullOrEmpty(getCoins))
        {
            IconText.gameObject.SetActive(true);
            CoinsImage.gameObject.SetActive(true);
            adsImage.gameObject.SetActive(false);
        }
        else
        {
            IconText.gameObject.SetActive(false);
            CoinsImage.gameObject.SetActive(false);
            adsImage.gameObject.SetActive(true);
        }

        // The text is assigned in both cases, so an empty call also clears earlier coin text.
        IconText.text = getCoins;
        purchasedGameObject.gameObject.SetActive(true);
    }

    public void ShowBuyFailed()
    {
        purchasingGameObject.gameObject.SetActive(false);
        panel.gameObject.SetActive(false);
        purchasefailedGameObject.gameObject.SetActive(true);
    }

    public void Hide()
    {
        AudioControl.Instance.PlaySound(AudioControl.EAudioClip.ButtonClick_SFX);       

        // Resetting the counter lets a later DelayShowPanel start again from the first item.
        itemIndex = 0;
        DG.Tweening.Sequence sequence = DOTween.Sequence();
        sequence.Append(panel.GetComponent<RectTransform>().DOShakeScale(0.1f, Vector3.one * 0.03f, 10, 90, true));
        sequence.Append(panel.GetComponent<RectTransform>().DOScale(Vector3.one * 0, 0.2f));
        sequence.AppendCallback(() =>
        {
            gameObject.SetActive(false);
            panel.GetComponent<RectTransform>().localScale = Vector3.one * 0.8f;

            // The interstitial is requested only after the shrink finishes and the popup is
            // inactive.
            IronSourceControl.Instance.ShowInterstitial(0.3f);
        });

        AndroidControl.Instance.SetGameEPanelState(AndroidControl.Instance.LastEPanelState);
    }

}
