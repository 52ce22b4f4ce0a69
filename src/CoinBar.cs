/*
 * Shows the player's gold count in a Text. It refreshes on enable, at start, and whenever a
 * ShopMessages.CoinMessage is published through UniRx's MessageBroker. The subscription is
 * disposed when the object is destroyed.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class CoinBar : MonoBehaviour
{
	[SerializeField]Text coinText;
	IDisposable subsriptions;
    
	// Start is called before the first frame update
    void Start()
    {
        subsriptions = MessageBroker.Default.Receive<ShopMessages.CoinMessage>().Subscribe(HandleCoinMessage);
		UpdateCoin();
    }
    private void OnEnable()
    {
        UpdateCoin();
    }

    private void OnDestroy()
    {
        subsriptions.Dispose();	
    }
    public void OnClickInapp(){
    }
    void UpdateCoin(){
		coinText.text = LWDataManager.GetGolds().ToString();
    }

    public void HandleCoinMessage(ShopMessages.CoinMessage msg){
        UpdateCoin();
    }
	




}
