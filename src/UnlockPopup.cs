using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class UnlockPopup : MonoBehaviour {
	public enum Characters { DUCK, BROFIST, PUGLIFE, VALRIRO, TARGET, FLAPPYCLONE, NEWPUG, RESCUEBUY, TARGETBUY }

	public GameObject panel;
	public TextMeshProUGUI item;
	public TextMeshProUGUI price;

	private TweenCallback onBuy;
	private int money;

	/// <summary>
	/// Opens the popup for an item.
	/// </summary>
	/// <param name="item">Item.</param>
	/// <param name="money">Its price, or -1 when it is owned and the button selects it.</param>
	/// <param name="onBuy">Runs when the button is pressed and the player has the pies.</param>
	public void show(Characters item, int money, TweenCallback onBuy){
		this.onBuy = onBuy;
		this.money = money;
		this.item.text = item.ToString();
		price.text = money == -1 ? "Select" : money.ToString();
		panel.SetActive(true);
	}

	public void buy(){
		if(money != -1 && ObscuredPrefs.GetInt("PiePoints") < money){
			return;
		}

		panel.SetActive(false);
		onBuy();
	}

	public void close(){
		panel.SetActive(false);
	}
}
