/*
 * Runs the level HUD. Pedal and transmission buttons write gas and brake input into DriveScript.
 * The pause, finish and fail paths animate panels, disable the controls, and after the panel
 * animation freeze time through waitTime. Finishing unlocks the next level, stores the best time,
 * and reports a score and any achievement when the player is logged in. Ads appear after
 * finishing, after every third failure, and for the rewarded skip. isWaiting, failed, finished and
 * oneTimeDisplay are shared by these paths.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using System.Xml;
using System.IO;
using Prime31;

[Serializable]
public class controlScript : MonoBehaviour {
	public DriveScript vehicle;

	public GameObject hudHolder;
	private bool reverse=false;
	private bool isWaiting=false;
	private Image transmissionControl;
	private Sprite forwardControl;
	public Sprite reverseControl;

	public Text timeText;


	public Camera mainCamera;
	public attachTrailer trailerScript;

	private GameObject[] controlBtns;

	public Parkingspace parkingScript;

	private bool oneTimeDisplay=false;

	private string leaderBoardID;

	private int allTimes;

	private bool failed=false;
	private bool finished=false;

	public virtual void Start() {
		// Asks for an interstitial early so one can be ready when the level is finished.
		if(!AdMobAndroid.isInterstitialReady())
			AdMobAndroid.requestInterstitial("YOUR_ADMOB_INTERSTITIAL_ID");
		// Time scale and audio pause carry over between scenes, so a restart from a frozen, paused
		// menu needs both reset here.
		Time.timeScale=1;
		AudioListener.pause=false;
		transmissionControl=GameObject.Find("btn_transmission").GetComponent<Image>();
		// The button's starting sprite is saved as the forward icon so it can be restored.
		forwardControl=transmissionControl.sprite;

		controlBtns=GameObject.FindGameObjectsWithTag("controlButton");

		if(GameVars.isLoggedIn) {
			var textData = (TextAsset)Resources.Load("levelData");
			if (textData != null)
			{
				var xmlTxt = new XmlTextReader(new StringReader(textData.text));
				// Clearing the resolver stops the reader from fetching external entities.
				xmlTxt.XmlResolver = null;
				while (xmlTxt.Read())
				{
					
					if (xmlTxt.NodeType == XmlNodeType.Element)
					{
						if (xmlTxt.Name == "level")
						{
							var id = xmlTxt.GetAttribute("id");
							
							// Keeps the text of the level element whose id matches the scene name.
							// If nothing matches or levelData is absent, leaderBoardID stays null.
							if (id==SceneManager.GetActiveScene().name)
								leaderBoardID=xmlTxt.ReadElementString();
						}
					}
				}
	
			}
		}

		// Only these two levels open with a message panel, which closeMessage dismisses.
		if(SceneManager.GetActiveScene().name=="level1")
			hudHolder.GetComponent<Animation>().Play("textDown");
		else if(SceneManager.GetActiveScene().name=="level15")
			hudHolder.GetComponent<Animation>().Play("textDown");

		
	}

	public virtual void transmissionControlClick() {
	
		if(reverse==false) {
			
			reverse=true;
			transmissionControl.sprite=reverseControl;
		} else {
			reverse=false;
			transmissionControl.sprite=forwardControl;
		}
	}

	/// <summary>
	/// Reverse is read only on press, so switching gear while the pedal is held has no effect until
	/// the next press.
	/// </summary>
	public virtual void gasPedalDown() {
			
		
		if(reverse)
			vehicle.gasInput=-1;
		else
			vehicle.gasInput=1;
	}
	public virtual void gasPedalUp() {
		vehicle.gasInput=0;
	}

	public virtual void brakePedalDown() {
		
		vehicle.brakeInput=true;
		// Braking also cuts the gas, and releasing the brake does not restore it; the pedal must
		// be pressed again.
		vehicle.gasInput=0;
		
	}
	public virtual void brakePedalUp() {
		vehicle.brakeInput=false;
	}

	public virtual void pauseBtn() {
		AudioListener.pause=true;
		foreach (GameObject btn in controlBtns) {
			btn.GetComponent<Button>().interactable=false;
		}
		hudHolder.GetComponent<Animation>().Play("pauseUpAnimation");
		// waitTime waits the length of hudHolder's Animation clip, then toggles time to frozen.
		StartCoroutine(waitTime(hudHolder.GetComponent<Animation>().clip.length,false,false));
	}

	/// <summary>
	/// Zero wait toggles the time scale back to 1 at once, before the panel animates down; a pause
	/// still pending is cancelled instead, as time was not frozen yet.
	/// </summary>
	public virtual void pauseResumeBtn() {
		AudioListener.pause=false;
		if(isWaiting) {
			StopAllCoroutines();
			isWaiting=false;
		} else
			StartCoroutine(waitTime(0,false,false));
		// The controls come back right away, while the panel is still animating down.
		hudHolder.GetComponent<Animation>().Play("pauseDownAnimation");
		foreach (GameObject btn in controlBtns) {
			btn.GetComponent<Button>().interactable=true;
		}
	}


	public virtual void closeMessage() {
		hudHolder.GetComponent<Animation>().Play("textUp");
	}

	public virtual void restartBtn() {
		// Reloading the scene resets all this component's state, and Start clears the freeze and
		// the audio pause.
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}


	public virtual void mainBtn() {
		SceneManager.LoadScene(1);
	}

	public virtual void fireDone() {
		// The failed and finished flags let only the first of finish or fail take effect.
		if(!failed&&!finished) {
			hudHolder.GetComponent<Animation>().Play("doneUpAnimation");
			finished=true;
			Destroy(mainCamera.GetComponent<cameraRotation>());
			StartCoroutine(waitTime(hudHolder.GetComponent<Animation>().clip.length,false,true));
			AudioListener.pause=true;
			foreach (GameObject btn in controlBtns) {
				btn.GetComponent<Button>().interactable=false;
			}

			// Setting nextLevelName to 1 in PlayerPrefs marks that level as unlocked; skipBtn sets
			// the same key.
			PlayerPrefs.SetInt(parkingScript.nextLevelName,1);

			// timeSinceLevelLoad uses scaled time, so time spent frozen is not counted.
			float finishTime=Time.timeSinceLevelLoad;
			// A stored 0 means no best time yet. A lower finish replaces the record, truncated to
			// whole seconds: stored 95 and a finish of 87.6 stores 87, while stored 87 and a
			// finish of 87.4 keeps 87.
			if(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name+"_time",0)==0)
				PlayerPrefs.SetInt(SceneManager.GetActiveScene().name+"_time",(int)finishTime);
			if(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name+"_time",0)>finishTime)
				PlayerPrefs.SetInt(SceneManager.GetActiveScene().name+"_time",(int)finishTime);

			timeText.text="Best Time: "+PlayerPrefs.GetInt(SceneManager.GetActiveScene().name+"_time")+" sec";

			if(GameVars.isLoggedIn) {
				
				// The stored best time is reported, not this run's time.
				Social.ReportScore(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name+"_time"),leaderBoardID,OnSubmitScore);
				
				if(SceneManager.GetActiveScene().name=="level1") {
					Social.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL1",100.0,OnSubmitAchievement);
					
				} else if(SceneManager.GetActiveScene().name=="level3") {
					Social.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL3",100.0,OnSubmitAchievement);
					
				} else if(SceneManager.GetActiveScene().name=="level5") {
					Social.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL5",100.0,OnSubmitAchievement);
					
				} else if(SceneManager.GetActiveScene().name=="level10") {
					Social.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL10",100.0,OnSubmitAchievement);
					
				} else if(SceneManager.GetActiveScene().name=="level15") {
					Social.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL15",100.0,OnSubmitAchievement);
					
				}
				
			}
		}
		
	}

	public virtual void nextBtn() {
		SceneManager.LoadScene(parkingScript.nextLevelName);
	}

	public virtual void fireFailed() {
		if(!finished&&!failed) {
			// Same sequence as fireDone, but nothing is saved, and waitTime takes the failure
			// branch for ads.
			hudHolder.GetComponent<Animation>().Play("failedUpAnimation");
			failed=true;
			Destroy(mainCamera.GetComponent<cameraRotation>());
			StartCoroutine(waitTime(hudHolder.GetComponent<Animation>().clip.length,true,false));
			AudioListener.pause=true;
			foreach (GameObject btn in controlBtns) {
				btn.GetComponent<Button>().interactable=false;
			}
			
			
		}
		
	}





	/// <summary>
	/// Toggles Time.timeScale after the wait; the isWaiting guard drops calls that arrive while one
	/// is pending, so a second toggle is skipped rather than queued.
	/// </summary>
	private IEnumerator waitTime(float time,bool failed,bool finished) {
		if(isWaiting==false) {
			isWaiting=true;
			yield return new WaitForSeconds(time);
			
			if(Time.timeScale==0) {
				Time.timeScale=1;
			} else {
				Time.timeScale=0;	
			}
			
			if(failed) {
				
				// oneTimeDisplay limits the ad logic to one run per scene load.
				if(oneTimeDisplay==false) {
					if(GameVars.timesFailed>1) {
						Advertisement.Show();
						
						GameVars.timesFailed=0;
					}
					else
						GameVars.timesFailed++;
					oneTimeDisplay=true;
				}
				
			} else if(finished) {
				
				if(oneTimeDisplay==false) {
					AdMobAndroid.displayInterstitial();
					oneTimeDisplay=true;
				}
			}	
			
			
			
			// When pauseResumeBtn stops this coroutine, this line is skipped, so that method
			// resets the flag itself.
			isWaiting=false;
		}
		
		
	}

	public virtual void skipBtn() {
		ShowOptions so=new ShowOptions();
		so.resultCallback=handleShowResult;
		Advertisement.Show("rewardedVideo",so);
		
	}

	private void handleShowResult(ShowResult result) {
		// Only a fully watched video unlocks and loads the next level; a skipped or failed video
		// changes nothing.
		if (result == ShowResult.Finished) {
			
			PlayerPrefs.SetInt(parkingScript.nextLevelName,1);
			SceneManager.LoadScene(parkingScript.nextLevelName);
		}
		
	}

	/// <summary>
	/// These completion callbacks ignore their result.
	/// </summary>
	public virtual void OnSubmitScore(bool result) {
		
	}
	public virtual void OnSubmitAchievement(bool result) {
		
	}
}
