using UnityEngine;
using UnityEngine.UI;

public class Gui2 : SingletonMonoBehaviour<Gui2>
{
	public CurrencyCounterView CurrencyCounterView;
	public CoinStoreView CoinStoreView;
	public ReviveStoreView ReviveStoreView;
	public StoreProcessView StoreProcessView;
}

/// <summary>
/// The currency counters; a store purchase plays their add animation.
/// </summary>
public class CurrencyCounterView : MonoBehaviour
{
	public void PlayCoinAddStore()
	{
		GetComponent<Animation>().Play("CoinAddStore");
	}

	public void PlayReviveAddStore()
	{
		GetComponent<Animation>().Play("ReviveAddStore");
	}
}

public class CoinStoreView : MonoBehaviour
{
	public Text Total;

	public void UpdateTotalAnimated()
	{
		Total.text = RunnerSaveGame.Coins.ToString();
	}
}

public class ReviveStoreView : MonoBehaviour
{
	public Text Total;

	public void UpdateTotalAnimated()
	{
		Total.text = RunnerSaveGame.Revives.ToString();
	}
}

/// <summary>
/// Shown while a store transaction runs, and with the error when it fails.
/// </summary>
public class StoreProcessView : MonoBehaviour
{
	public Text Message;

	public void ShowAnimated()
	{
		gameObject.SetActive(true);
	}

	public void StoreError(string message)
	{
		Message.text = string.IsNullOrEmpty(message) ? "The purchase could not be completed." : message;
		gameObject.SetActive(true);
	}

	public void HideAnimated()
	{
		gameObject.SetActive(false);
	}
}
