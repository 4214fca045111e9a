/*
 * Runs a rating prompt. Star buttons set a score. Submitting sends high scores to the store page
 * and low ones to a feedback panel. Text from that panel is mailed over SMTP with app and device
 * details. StarsButton must run before RateSubmit or SendFeedback, because both read the
 * userRating it stores.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;
using DG.Tweening;
using System.Net.Mail;
using System.Net;

public class RateUs : MonoBehaviour 
{

	public GameObject PanelRate;
	public GameObject PanelFeedback;
	public Button[] starButton;
	public Button acceptButton;
	/// <summary>
	/// Score from the last StarsButton call; it stays 0 until a star is pressed.
	/// </summary>
	int userRating;
	[Tooltip("Mail from which messages will be sent")]
	public string mailFrom = "[Your mail from which messages will be sent]";
	[Tooltip("Password to mailFrom")]
	public string mailFromPassword = "[Password to mailFrom]";
	[Tooltip("Mail to which you want to send feedback")]
	public string mailTo = "[Your feedback mail]";
	[Tooltip ("Display app rating window after x game opened.")]
	public InputField userMessage;
	
	public void DoAnimation()
	{
		gameObject.GetComponent<DOTweenAnimation>().DORestart(false);
	}

	/// <summary>
	/// Scores of 4 or more open the store listing built from the app identifier, and lower scores
	/// switch to the feedback panel. In both cases the UserRated preference is set to 1.
	/// </summary>
	public void RateSubmit () 
	{
		if (userRating >= 4) 
		{
			//you can improve this according to your preferences
			PanelRate.SetActive (false);
			Application.OpenURL ("market://details?id=" + Application.identifier);

		}
		else 
		{
			PanelRate.SetActive (false);
			PanelFeedback.SetActive (true);
		}
		PlayerPrefs.SetInt ("UserRated", 1);
	}

	public void RatePopup()
	{
		PanelRate.SetActive(true);
		
	}
	/// <summary>
	/// Lights the first rate stars and darkens the rest by toggling each star button's child
	/// objects. For rate 3 with five stars, the children of stars 0 to 2 turn on and those of stars
	/// 3 to 4 turn off. Rate must not exceed the array length, or the first loop goes out of range.
	/// </summary>
	public void StarsButton (int rate)
	{
		userRating = rate;
		if (rate > 0)
		{
				acceptButton.GetComponent<Button>().interactable = true;
		}
		acceptButton.GetComponentInChildren<Text>().color= new Color32(0,210,255,255);
		for (int t=0; t < rate; t++)
		{
			foreach (Transform children in starButton[t].transform)
			{
				children.gameObject.SetActive(true);
			}
		}
		for (int t=rate; t < starButton.Length; t++)
		{
			foreach (Transform children in starButton[t].transform)
			{
				children.gameObject.SetActive(false);
			}
		}

		
	}

    public void SendFeedback()
    {
		FirebaseAnalytics.LogEvent("send_feedback", "feedback","feedback");
        PanelFeedback.SetActive(false);
        const string subject = "Request Email";

        string body = "Hi\n"
                      + "This is a feedback message sent from your application.\n\n"
                      + "Feedback Data:\n"
                      + "----------------------------------------------------------\n"
                      + "Application: " + Application.productName + "\n"
                      + "Build Version: " + Application.version + "\n"
                      + "Device Language: " + Application.systemLanguage + "\n"
                      + "Platform: " + Application.platform + "\n"
                      + "Stars: " + userRating + "\n"
                      + "----------------------------------------------------------\n\n"
                      + "Feedback Message:\n"
                      + "----------------------------------------------------------\n"
                      + userMessage.text + "\n"
                      + "----------------------------------------------------------\n";

		MailMessage mail = new MailMessage();
		mail.From = new MailAddress(mailFrom);
		mail.To.Add(mailTo);
		mail.Subject = Application.productName + " user feedback";
		mail.Body = body;

		SmtpClient smtpServer = new SmtpClient("mail.feedback.example");
		smtpServer.Port = 587;
		smtpServer.Credentials = new NetworkCredential(mailFrom, mailFromPassword);
		smtpServer.EnableSsl = true;
		// SendAsync returns before delivery finishes. The subject constant is passed only as the
		// user token, so the mail's subject stays the product name plus "user feedback".
		smtpServer.SendAsync(mail, subject);
    }
	
}
