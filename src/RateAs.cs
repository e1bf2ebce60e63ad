/*
 * Drives a five-star rating widget in which each star has an on object and an off object.
 * RateAsButton lights the first n stars and then sends the player somewhere based on the score and
 * the publisher name. Scores below 4 open a mail draft to an address looked up from the publisher
 * name. Higher scores open the store listing for this app's bundle id, and one publisher always
 * gets a different store link. Disabling the component turns all five stars back to off.
 */
using UnityEngine;
using System;

public class RateAs : MonoBehaviour {
	public GameObject[] starsOn;
	public GameObject[] starsOff; 
	
	/// <summary>
	/// Assumes both arrays hold at least five entries; fewer would throw an index error here and in
	/// RateAsButton.
	/// </summary>
	void OnDisable()
	{
		for(int i=0; i<5; i++)
		{
			starsOn[i].SetActive (false);
			starsOff[i].SetActive(true);
		}
	}

	private string GetEmail()
	{
		// Normalises the publisher name so the switch ignores case and spaces, e.g. " Foo Bar"
		// becomes "foobar".
		string email = Application.companyName.ToLower().Trim().Replace(" ", string.Empty);
		
		switch(email)
		{
			case "mobilehero": email = "contact01@mail.example"; break;
			case "assassinrevenge": email = "contact02@mail.example"; break;
			case "bigmadgames": email = "contact03@mail.example"; break;
			case "brosgames": email = "contact04@mail.example"; break;
			case "cartoonworldgames": email = "contact05@mail.example"; break;
			case "clickbangplay": email = "contact06@mail.example"; break;
			case "furygamesteam": email = "contact07@mail.example"; break;
			case "gamesarcade": email = "contact08@mail.example"; break;
			case "gamingfever": email = "contact09@mail.example"; break;
			case "lanridor": email = "contact10@mail.example"; break;
			case "goreality": email = "contact11@mail.example"; break;
			case "infinitylanestudio": email = "contact12@mail.example"; break;
			case "innovategames": email = "contact13@mail.example"; break;
			case "lifesimgames": email = "contact14@mail.example"; break;
			case "mypocketgames": email = "contact15@mail.example"; break;
			case "pixelisland": email = "contact16@mail.example"; break;
			case "playunit": email = "contact17@mail.example"; break;
			case "playmechanics": email = "contact18@mail.example"; break;
			case "powergaming": email = "contact19@mail.example"; break;
			case "princessdiarygames": email = "contact20@mail.example"; break;
			case "supersportteam": email = "contact21@mail.example"; break;
			case "taigagames": email = "contact22@mail.example"; break;
			case "triggerteam": email = "contact23@mail.example"; break;
			case "virtual3dworlds": email = "contact24@mail.example"; break;
			case "vrhero": email = "contact25@mail.example"; break;
			case "wildanimalsclan": email = "contact26@mail.example"; break;
			case "wildanimalslife": email = "contact27@mail.example"; break;
			case "wonderanimals": email = "contact28@mail.example"; break;
			case "worldofcubes": email = "contact29@mail.example"; break;
			case "epicmobilestudio": email = "contact30@mail.example"; break;
			// An unrecognised publisher gets an empty address, so the mail link opens with no
			// recipient.
			default : email = string.Empty; break;
		}
		
		return email;
	}

	/// <summary>
	/// n is the chosen star count and is expected in 0..5. For example, n=3 turns stars 0 to 2 on
	/// and stars 3 and 4 off.
	/// </summary>
	public void RateAsButton(int n)
	{
		for(int i=0; i<n; i++)
		{
			starsOn[i].SetActive (true);
			starsOff[i].SetActive(false);
		}
		
		for(int i=n; i<5; i++)
		{
			starsOn[i].SetActive (false);
			starsOff[i].SetActive(true);
		}
		
		// Two spellings of one publisher name are checked, and that publisher skips the score
		// routing and always opens its own store URL.
		if(Application.companyName != "Amazing Games" && Application.companyName != "AmazingGames")
		{	
			// Ratings 1 to 3 go to mail with the product name as subject and the score in the
			// body; ratings 4 and 5 open the market listing.
			if(n<4) Application.OpenURL("mailto:"+GetEmail()+"?subject="+Application.productName+"&body=I rate this game at "+n);
			else    Application.OpenURL("market://details?id="+Application.bundleIdentifier);
		}
		else    Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p="+Application.bundleIdentifier);
	}
}
