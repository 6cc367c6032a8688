/*
 * Displays an amount in the child SpriteText. Start writes a random number from 0 to 99999,
 * replacing any Amount set earlier.
 */
using UnityEngine;

public class MoneyAmount : MonoBehaviour
{
	private SpriteText sprtext;
	
	public int Amount
	{
	    set { sprtext.Text = value.ToString(); }
	}
	
	void Awake()
	{
		sprtext = gameObject.GetComponentInChildren<SpriteText>();
	}
	
	void Start()
	{
		sprtext.Text = UnityEngine.Random.Range(0,100000).ToString();
	}
	
}
