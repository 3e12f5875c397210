using DG.Tweening;
using TMPro;
using UnityEngine;

public class UnlockPopup : MonoBehaviour {
	public enum Characters { DUCK, BROFIST, PUGLIFE, VALRIRO, TARGET, FLAPPYCLONE, NEWPUG, RESCUEBUY, TARGETBUY }

	public GameObject panel;
	public TextMeshProUGUI item;
	public TextMeshProUGUI price;

	private TweenCallback onBuy;

	/// <summary>
	/// Opens the popup for an item.
	/// </summary>
	/// <param name="item">Item.</param>
	/// <param name="money">Its price, or -1 when it is owned and the button selects it.</param>
	/// <param name="onBuy">Runs when the button is pressed.</param>
	public void show(Characters item, int money, TweenCallback onBuy){
		this.onBuy = onBuy;
		this.item.text = item.ToString();
		price.text = money == -1 ? "Select" : money.ToString();
		panel.SetActive(true);
	}

	public void buy(){
		panel.SetActive(false);
		onBuy();
	}

	public void close(){
		panel.SetActive(false);
	}
}
