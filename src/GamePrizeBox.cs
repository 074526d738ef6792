/*
 * A Unity popup that shows the current level's prize box as chocolate bonus slots, one per prize
 * word, and reports progress as found/total. Init must run before Show or UpdateChocolateBonus,
 * because it fills chocolateBonusesArray and prizeCoins. Show chooses one of three states (in
 * progress, complete but uncollected, complete and collected), toggles the buttons to match, and
 * pops the panel in with DOTween. Collecting pays prizeCoins at most once, guarded by isCollected,
 * and then either closes the box in normal mode or swaps in home and next buttons. Home returns to
 * the map, and next starts the following bonus level or falls back to the map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using DG.Tweening;
using System.Linq;
using UnityEngine.Purchasing;

public class GamePrizeBox : MonoBehaviour
{

	[SerializeField]
	private GameObject panel;

	[SerializeField]
	private GameObject topTexts;

	[SerializeField]
	private Text coinsText;

	[SerializeField]
	private Text numberText;

	[SerializeField]
	private Text contentText;

	[SerializeField]
	private Button closeCornerButton;

	[SerializeField]
	private Transform boxContentTransform;

	[Header("Buttons")]

	[SerializeField]
	private Button collectButton;

	[SerializeField]
	private Button closeButton;
	
	[SerializeField]
	private Button homeButton;
	
	[SerializeField]
	private Button nextButton;

	/// <summary>
	/// Filled by Init with every ChocolateBonus under boxContentTransform, inactive ones included;
	/// index i holds prizeList[i].
	/// </summary>
	private ChocolateBonus[] chocolateBonusesArray;


	private static string progressContent = "The Bonus Word is a valid word but not the answer. Fill the chocolate box with Bonus Words! Tasty Bonus await when the box is full!";
	private static string completeContent = "CONGRATULATIONS! YOU HAVE COMPLETED THE PRIZE BOX.";

	/// <summary>
	/// Coins paid on collect: prize count times GameHelper.BonusCoin, so three prizes pay 3 *
	/// BonusCoin.
	/// </summary>
	private int prizeCoins;
	/// <summary>
	/// Keeps the payout and the per-level flags from being applied twice; Show overwrites it with
	/// its argument each time.
	/// </summary>
	private bool isCollected = false;

	private static List<Vector2> oneVector2List = new List<Vector2> { Vector2.zero };
	private static List<Vector2> twoVector2List = new List<Vector2> { new Vector2(-100, 0), new Vector2(92, 0) };
	private static List<Vector2> threeVector2List = new List<Vector2> { new Vector2(-98, 54), new Vector2(98, 54), new Vector2(0.0f, -55.4f) };
	private static List<Vector2> fourVector2List = new List<Vector2> { new Vector2(-90, 54), new Vector2(90, 54), new Vector2(-95, -60), new Vector2(92, -55.4f) };
	private static List<Vector2> fiveVector2List = new List<Vector2> { new Vector2(-134, 57), new Vector2(0.0f, 57), new Vector2(134, 57), new Vector2(-81.6f, -55.4f), new Vector2(58.4f, -55.4f) };

	/// <summary>
	/// Slot positions keyed by prize count; only counts 1 to 5 have entries, so a larger count
	/// makes the lookup in Init throw KeyNotFoundException.
	/// </summary>
	private static Dictionary<int, List<Vector2>> posDictionary = new Dictionary<int, List<Vector2>>
	{
		{ 1, oneVector2List }, { 2, twoVector2List }, { 3, threeVector2List }, { 4, fourVector2List }, { 5, fiveVector2List }
	};

	void Start()
	{
	}

	void Update ()
	{
	
	}

	public void Init (List<string> prizeList)
	{
		// The box needs at least count ChocolateBonus children. An empty list changes nothing, so
		// chocolateBonusesArray keeps its earlier value, which is null if Init has never run with
		// prizes.
		int count = prizeList.Count;

		if (count > 0)
		{
			prizeCoins = count * GameHelper.BonusCoin;
			coinsText.text = prizeCoins.ToString();

			// Passing true includes inactive children, which matters because the loop below hides
			// them all.
			chocolateBonusesArray = boxContentTransform.GetComponentsInChildren<ChocolateBonus>(true);

			chocolateBonusesArray.ToList().ForEach((chocolateBonus) =>
			{
				// Hides every slot first so slots left from a larger earlier prize list do not
				// stay visible.
				chocolateBonus.gameObject.SetActive(false);
			});

			// For two prizes, the first slot goes to (-100, 0) and the second to (92, 0).
			List<Vector2> posList = posDictionary[count];

			for (int i = 0; i < count; i++)
			{
				ChocolateBonus chocolateBonus = chocolateBonusesArray[i];
			
				chocolateBonus.Init(prizeList[i]);
				chocolateBonus.GetComponent<RectTransform>().anchoredPosition = posList[i];
				chocolateBonus.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// index is a position in the list given to Init and must be below its count.
	/// </summary>
	public void UpdateChocolateBonus (int index)
	{
		chocolateBonusesArray[index].IsFill = true;
	}

	public void Show (int foundNumber, int bonusNumber, bool isCollected)
	{
		AndroidControl.Instance.SetGameEPanelState(AndroidControl.EPanel.GamePrizeBox);

		// Stops a FlashCollectButton repeat started by an earlier Show, so the collect button does
		// not keep pulsing in a state that hides it.
		CancelInvoke();

		topTexts.gameObject.SetActive(false);

		collectButton.gameObject.SetActive(false);
		closeButton.gameObject.SetActive(false);
		homeButton.gameObject.SetActive(false);
		nextButton.gameObject.SetActive(false);

		this.isCollected = isCollected;

		// In progress, for example 3 of 5 found: shows "3/5" in white, with both close buttons and
		// the explanation text.
		if (foundNumber < bonusNumber)
		{
			numberText.text = foundNumber.ToString() + "/" + bonusNumber.ToString();
			numberText.color = Color.white;
			contentText.text = progressContent.ToUpper();

			collectButton.gameObject.SetActive(false);
			closeButton.gameObject.SetActive(true);
			closeCornerButton.gameObject.SetActive(true);

			topTexts.gameObject.SetActive(true);
			contentText.GetComponent<RectTransform>().anchoredPosition = new Vector2(16.5f, -188);

			homeButton.gameObject.SetActive(false);
			nextButton.gameObject.SetActive(false);
		}
		else
		{
			numberText.text = foundNumber.ToString() + "/" + bonusNumber.ToString();
			numberText.color = new Color(0.79f, 0.90f, 0.25f);

			// Complete but uncollected: only the collect button is offered. It pulses from 1
			// second on, every 1.2 seconds, until the next Show cancels the repeat.
			if (isCollected == false)
			{
				contentText.text = completeContent.ToUpper();

				collectButton.gameObject.SetActive(true);
				InvokeRepeating("FlashCollectButton", 1, 1.2f);

				closeCornerButton.gameObject.SetActive(false);
				topTexts.gameObject.SetActive(true);
				contentText.GetComponent<RectTransform>().anchoredPosition = new Vector2(16.5f, -188);

				closeButton.gameObject.SetActive(false);
				homeButton.gameObject.SetActive(false);
				nextButton.gameObject.SetActive(false);
			}
			else
			{
				// Already collected: close buttons only, top texts hidden, and the message moved
				// up to y 420.
				contentText.text = completeContent.ToUpper();

				collectButton.gameObject.SetActive(false);
				closeCornerButton.gameObject.SetActive(true);

				closeButton.gameObject.SetActive(true);

				topTexts.gameObject.SetActive(false);
				contentText.GetComponent<RectTransform>().anchoredPosition = new Vector2(16.5f, 420);

				homeButton.gameObject.SetActive(false);
				nextButton.gameObject.SetActive(false);
			}
		
		
		}

		gameObject.SetActive(true);

		// Overshoot pop: scale to 1.05 in 0.2s, to 0.9 in 0.1s, to 1 in 0.05s, then a light shake.
		// It starts from the panel's current scale, which the close handlers leave at 0.8.
		Sequence sequence = DOTween.Sequence();
		
		sequence.Append(panel.GetComponent<RectTransform>().DOScale(Vector3.one * 1.05f, 0.2f));
		sequence.Append(panel.GetComponent<RectTransform>().DOScale(Vector3.one * 0.9f, 0.1f));
		sequence.Append(panel.GetComponent<RectTransform>().DOScale(Vector3.one, 0.05f));

		sequence.AppendCallback(() =>
		{
			panel.GetComponent<RectTransform>().DOShakeScale(0.5f, Vector3.one * 0.02f, 10, 90, true);
		});
	}

	/// <summary>
	/// One pulse takes 0.6s up to 1.1 and 0.6s back, 1.2s in all, matching the InvokeRepeating
	/// period so the pulses run back to back.
	/// </summary>
	void FlashCollectButton ()
	{
		Sequence sequence = DOTween.Sequence();

		sequence.Append(collectButton.GetComponent<RectTransform>().DOScale(Vector3.one * 1.1f, 0.6f));
		sequence.Append(collectButton.GetComponent<RectTransform>().DOScale(Vector3.one, 0.6f));
	}

	public void OnCloseCornerButtonClicked()
	{
		AudioControl.Instance.PlaySound(AudioControl.EAudioClip.ButtonClick_SFX);

		// Shakes, shrinks to zero in 0.2s, then deactivates and resets the scale to 0.8 so the
		// next Show grows from 0.8.
		Sequence sequence = DOTween.Sequence();

		sequence.Append(panel.GetComponent<RectTransform>().DOShakeScale(0.1f, Vector3.one * 0.03f, 10, 90, true));
		sequence.Append(panel.GetComponent<RectTransform>().DOScale(Vector3.one * 0, 0.2f));
		
		sequence.AppendCallback(() => 
		{
			gameObject.SetActive(false);
			
			panel.GetComponent<RectTransform>().localScale = Vector3.one * 0.8f;
		});


		// The panel state switches to GamePlay straight away, not after the close animation ends.
		AndroidControl.Instance.SetGameEPanelState(AndroidControl.EPanel.GamePlay);
			
	}

	public void OnCloseButtonClicked()
	{
		AudioControl.Instance.PlaySound(AudioControl.EAudioClip.ButtonClick_SFX);
		// Same close animation and scale reset as the corner button.
		Sequence sequence = DOTween.Sequence();
		
		sequence.Append(panel.GetComponent<RectTransform>().DOShakeScale(0.1f, Vector3.one * 0.03f, 10, 90, true));
		sequence.Append(panel.GetComponent<RectTransform>().DOScale(Vector3.one * 0, 0.2f));

		sequence.AppendCallback(() => 
		{
			gameObject.SetActive(false);
			
			panel.GetComponent<RectTransform>().localScale = Vector3.one * 0.8f;
		});

		AndroidControl.Instance.SetGameEPanelState(AndroidControl.EPanel.GamePlay);
	}

	public void OnCollectButtonClicked()
	{
		AudioControl.Instance.PlaySound(AudioControl.EAudioClip.ButtonClick_SFX);

		// Normal mode just closes the box; other modes keep it open and swap collect for home and
		// next.
		if (GameHelper.Instance.GameMode == GameHelper.EGameMode.NormalMode)
		{
			// In normal mode the payout waits until the shrink animation has finished and the box
			// is hidden.
			Sequence sequence = DOTween.Sequence();

			sequence.Append(panel.GetComponent<RectTransform>().DOShakeScale(0.1f, Vector3.one * 0.03f, 10, 90, true));

			sequence.Append(panel.GetComponent<RectTransform>().DOScale(Vector3.one * 0, 0.2f));
			
			sequence.AppendCallback(() => 
			{
				gameObject.SetActive(false);
			
				panel.GetComponent<RectTransform>().localScale = Vector3.one * 0.8f;

				// Coins and the collected and all-found flags are recorded against
				// CanvasControl.Instance.CurrentLevel.
				if (isCollected == false)
				{
					isCollected = true;
					GameHelper.player.ChangeCoins(prizeCoins);

					GameHelper.player.SetIsCollected(CanvasControl.Instance.CurrentLevel, true);
					GameHelper.player.SetIsFoundAllPrize(CanvasControl.Instance.CurrentLevel, true);
					CanvasControl.Instance.bonusManager.UpdateTopButton(true);
				}

			});
		}
		else
		{
			// This sequence holds only a callback, so the button swap and the payout run from it
			// and not directly in this click.
			Sequence sequence = DOTween.Sequence();
			
			sequence.AppendCallback(() => 
			{
				// Hides every action button so none can be clicked while ShowButtons is pending.
				collectButton.gameObject.SetActive(false);
				closeButton.gameObject.SetActive(false);
				
				homeButton.gameObject.SetActive(false);
				nextButton.gameObject.SetActive(false);

				StartCoroutine(ShowButtons());

				// Same single-payout guard as the normal-mode branch.
				if (isCollected == false)
				{
					isCollected = true;
					GameHelper.player.ChangeCoins(prizeCoins);
					GameHelper.player.SetIsCollected(CanvasControl.Instance.CurrentLevel, true);
					GameHelper.player.SetIsFoundAllPrize(CanvasControl.Instance.CurrentLevel, true);
					CanvasControl.Instance.bonusManager.UpdateTopButton(true);
				}
			});
		}

	}

	IEnumerator ShowButtons ()
	{
		// Waits one frame end so the buttons hidden by the caller are settled before being set up
		// again.
		yield return new WaitForEndOfFrame();

		// Zero scale before activation lets home and next grow from nothing in 0.2s, alongside the
		// collect button shrinking.
		homeButton.gameObject.GetComponent<RectTransform>().localScale = Vector3.zero;
		nextButton.gameObject.GetComponent<RectTransform>().localScale = Vector3.zero;
		
		homeButton.gameObject.SetActive (true);
		nextButton.gameObject.SetActive(true);
		
		Sequence sequence = DOTween.Sequence();
		
		sequence.Append(collectButton.GetComponent<RectTransform>().DOScale(Vector3.zero, 0.2f));

		homeButton.gameObject.GetComponent<RectTransform>().DOScale(Vector3.one, 0.2f);
		nextButton.gameObject.GetComponent<RectTransform>().DOScale(Vector3.one, 0.2f);

		sequence.AppendCallback(() =>
		{
			collectButton.gameObject.SetActive(false);
			// Restores the collect button's scale to one so a later Show displays it at full size.
			collectButton.gameObject.GetComponent<RectTransform>().localScale = Vector3.one;
			
			homeButton.gameObject.SetActive (true);
			nextButton.gameObject.SetActive(true);
		});
	}

	public void OnHomeButtonClicked()
	{
		AudioControl.Instance.PlaySound(AudioControl.EAudioClip.ButtonClick_SFX);

		Sequence sequence = DOTween.Sequence();
		
		// Same close animation as the other handlers, then opens the game map.
		sequence.Append(panel.GetComponent<RectTransform>().DOShakeScale(0.1f, Vector3.one * 0.03f, 10, 90, true));
		sequence.Append(panel.GetComponent<RectTransform>().DOScale(Vector3.one * 0, 0.2f));

		sequence.AppendCallback(() => 
		{
			gameObject.SetActive(false);
			
			panel.GetComponent<RectTransform>().localScale = Vector3.one * 0.8f;

			CanvasControl.Instance.gameMap.Show(false);
		});

	}

	public void OnNextButtonClicked()
	{
		AudioControl.Instance.PlaySound(AudioControl.EAudioClip.ButtonClick_SFX);

		// Finds the current level in BonusLevelList; -1 means it is not listed, and the last index
		// means no level follows it.
		int indexOfCurrentLevel = CanvasControl.Instance.gameMap.BonusLevelList.IndexOf(CanvasControl.Instance.CurrentLevel);

		if (indexOfCurrentLevel != -1 && indexOfCurrentLevel != (CanvasControl.Instance.gameMap.BonusLevelList.Count - 1))
		{
			// newLevel is read before RemoveAt, because after removal index + 1 would point one
			// entry too far. For example, with the list [4, 9, 12] and current level 9, newLevel
			// is 12 and the list becomes [4, 12].
			int newLevel = CanvasControl.Instance.gameMap.BonusLevelList[indexOfCurrentLevel + 1];

			CanvasControl.Instance.gameMap.BonusLevelList.RemoveAt(indexOfCurrentLevel);

			Sequence sequence = DOTween.Sequence();
		
			sequence.Append(panel.GetComponent<RectTransform>().DOShakeScale(0.1f, Vector3.one * 0.03f, 10, 90, true));
			sequence.Append(panel.GetComponent<RectTransform>().DOScale(Vector3.one * 0, 0.2f));

			sequence.AppendCallback(() => 
			{
				gameObject.SetActive(false);
				panel.GetComponent<RectTransform>().localScale = Vector3.one * 0.8f;

				CanvasControl.Instance.InitGame(newLevel, GameHelper.Instance.GameMode);
			});

		}
		else
		{
			// If the level is missing or last, the box closes to the map instead.
			Sequence sequence = DOTween.Sequence();
			
			sequence.Append(panel.GetComponent<RectTransform>().DOShakeScale(0.1f, Vector3.one * 0.03f, 10, 90, true));
			sequence.Append(panel.GetComponent<RectTransform>().DOScale(Vector3.one * 0, 0.2f));
			
			sequence.AppendCallback(() => 
			{
				gameObject.SetActive(false);
				panel.GetComponent<RectTransform>().localScale = Vector3.one * 0.8f;
				CanvasControl.Instance.gameMap.Show(false);
			});
		}
	}
}
