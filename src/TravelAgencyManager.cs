/*
 * Runs the travel agency building on the planet. The neon sign, airplane tweens, timer gauge and
 * ticket-done marker follow the stored ticket status, and a countdown label runs while that status
 * is 2. Start clears the stored reset time and applies the status, while setTravelAgency(true)
 * stores realtimeSinceStartup as a new reset mark. When the timer runs out, Update stores status 3
 * and applies it again. getAgencyTicket starts the server request and a ticket animation side by
 * side.
 */
using UnityEngine;
using Holoville.HOTween;

public class TravelAgencyManager : MonoBehaviour {

	public tk2dSpriteAnimator aniTravelNeon;
	public tk2dTextMesh LB_TimeRemain;
	
	public GameObject UI_Group;
	
	public GameObject TimerGauge;
	public GameObject TicketDone;
	
	public GameObject airPlaneContainer;
	public GameObject airPlane;
	
	public GameObject UI_Ticket;
	
	internal int remainedTime;
	
	private float timeNow;
	private float resetTime;
	
	private int ticketingStatus;
	
	void Start(){
		UI_Ticket.SetActive(false);
		// Because TravelAgencyInfoControl.OnEnable copies only a nonzero value, the panel keeps
		// its previous resetTime until setTravelAgency(true) stores a new one.
		GameStateManager.instance.setTicketResetTime (0);
		setTravelAgency(false);
	}
	
	
	public void setTravelAgency(bool reset = false){
		if(reset){
			GameStateManager.instance.setTicketResetTime(Time.realtimeSinceStartup);
			resetTime = GameStateManager.instance.getTicketResetTime();
		}
		
		ticketingStatus = GameStateManager.instance.getTravelTicketStatus();	
		// Status 2 animates the sign and airplane, status 3 shows the done marker, and any other
		// value hides both and stops the animations.
		if(ticketingStatus == 2){
			TimerGauge.SetActive(true);
			TicketDone.SetActive(false);
			aniTravelNeon.Play();
			
			
			
			iTweenEvent.GetEvent(airPlaneContainer,"airplaneUpDown").Play();
			
			iTweenEvent.GetEvent(airPlane,"airplaneRotate").Play();
			
			
		}else if(ticketingStatus == 3){
			TimerGauge.SetActive(false);
			TicketDone.SetActive(true);
			aniTravelNeon.Stop();
			
			
			iTweenEvent.GetEvent(airPlaneContainer,"airplaneUpDown").Stop();
			
			iTweenEvent.GetEvent(airPlane,"airplaneRotate").Stop();
		}else{
			TimerGauge.SetActive(false);
			TicketDone.SetActive(false);
			aniTravelNeon.Stop();
			
			
			iTweenEvent.GetEvent(airPlaneContainer,"airplaneUpDown").Stop();
			
			iTweenEvent.GetEvent(airPlane,"airplaneRotate").Stop();
		}
	}
	
	void Update(){
		if(ticketingStatus == 2){
			if(resetTime == 0){
				timeNow = Time.realtimeSinceStartup;
			}else{
				timeNow = Time.realtimeSinceStartup - resetTime;
			}
			// Uses the same 8 hour window and formula as the info panel, so both show the same
			// time left.
			remainedTime = 28800 - GameStateManager.instance.getTicketTimeDiff() - (int)timeNow;
			
			
			
			if(remainedTime <= 0){
				LB_TimeRemain.text = "00:00:00";
				ticketingStatus = 3;
				GameStateManager.instance.setTravelTicketStatus(ticketingStatus);
				setTravelAgency(false);
			}else{
				LB_TimeRemain.text = FormatSeconds(remainedTime);
			}
		}
	}
	
	private string FormatSeconds(int timeLimit){
		int hour = timeLimit / 3600;
		int min = (timeLimit % 3600) / 60;
		int sec = timeLimit % 60;
	
		return string.Format("{0:00}:{1:00}:{2:00}", hour, min, sec);
	}
	
	public void getAgencyTicket(){
		SoundManager.instance.playPlanetSound(3);
		StartCoroutine(ServerDataManager.instance.getAgencyTicket());
		// Both coroutines start together, so the animation does not wait for the server reply.
		StartCoroutine(moveGetTicket());
	}
	
	System.Collections.IEnumerator moveGetTicket(){
		// From tweens the building from 0.9 scale back to its current scale.
		HOTween.From(transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(0.90f, 0.90f, 1f)).Ease(EaseType.EaseOutBack));	
		
		TicketDone.SetActive(false);
		// The ticket slides from x 4 to x 5 over 1.2 s and is hidden after 1.3 s.
		UI_Ticket.transform.localPosition = new Vector3(4, 0f, 0f);
		UI_Ticket.SetActive(true);
		HOTween.To(UI_Ticket.transform, 1.2f, new TweenParms().Prop("localPosition", new Vector3(5, 0f, 0f)).Ease(EaseType.EaseOutBack));
		yield return new WaitForSeconds(1.3f);
		UI_Ticket.SetActive(false);
	}
}
