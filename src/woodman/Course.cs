/*
 * Runs one race level from setup to the victory screen. Make creates the racer instances once,
 * Setup builds and aligns a level from the saved level number and places racers in shuffled lanes,
 * and TitleSceneToGameScene plays the intro and starts the race; ToNextLevel chains the two.
 * During the race, Update drives the progress bar, the leader's crown and hold-to-halt input, and
 * LateUpdate makes the camera follow. PlayerPlayerFinish ends the race, reports the rank from
 * finishOrder and runs the camera sweep that opens the victory page. Level progress is read from
 * Saver on each use, not cached.
 */
using System.Collections.Generic;
using System.Collections;
using System;

using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace woodman
{
	public class Course : MonoBehaviour
	{
		// Scenes
		[Header("Scenes")]
		public GameObject titleSceneObject;
		public GameObject gameSceneObject;

		// Pre game page
		[Header("Pre game page")]
		public GameObject preGamePage;
		public Text preGameLevelTitleText;
		public Transform[] preGameLevelTitleTextPath;
		public Text preGameGoText;
        public GameObject tutText;

		// Ui game page
		[Header("Game ui page")]
        public SimpleProgressBar raceProgressBar;

		// Victory page
		[Header("Victory page")]
        public Text winText;
        public Text finishNumberText;
        public SnazText victoryText;
		public EndProgressBar endProgressBar;
		public Page victoryPage;

		// Race settings
		[Header("Race settings")]
		public float playerSeparation;
		public float playerZDistFromStart;
		public float playerVertDistFromStart;

		// Race state
		[Header("Race state")]
		public bool raceActive;

		// Generate
		[Header("Generate")]
		public GameObject[] levelTemplates;
		public GameObject startObject;
		public GameObject[] startSpan;
		public GameObject endObject;
		public GameObject[] endSpan;
		public GameObject finishLine;
		public GameObject level;
		
		// Cam
		[Header("Cam")]
		public Camera cam;
		public Vector3 camStartOffset;
		public Vector3 camFollowOffset;
		public float camFollowAmount;
		public Vector3 camStartEulerAngles;

		// Players
		[Header("Players")]
		public GameObject playerTemplate;
		public Player[] players;
		/// <summary>
		/// Inverse of the lane shuffle in Setup: entry k holds the index into players of the racer
		/// standing in lane k.
		/// </summary>
		public int[] playerIndicesByLane;
		/// <summary>
		/// Players in the order NotifyFinish was called; its count at PlayerPlayerFinish is the
		/// rank shown.
		/// </summary>
		public List<Player> finishOrder;
		
		// Wall
		[Header("Wall")]
		public Wall wall;
		public GameObject wallObject;

		// Fluff
		[Header("Fluff")]
		public GameObject[] confettis;
		public Color[] floorColors;
		public Material[] floorMats;
		public Color[] dangerColors;
		public Material dangerMat;

		// io stuff
		[Header("io stuff")]
		public string[] names;

		// Haptic
		[Header("Haptic")]
		public int hapticFeedbackConstantsKey;
		public AndroidJavaObject unityPlayer;

		/// <summary>
		/// Finished races, capped at 3; from the third finish on, every unboosted finish shows an
		/// interstitial ad.
		/// </summary>
		int gameTimes = 0;
		// 是否进入加速游戏
		public static bool isAddSpeed = false;
		int crownIndex = 0;
		/// <summary>
		/// Scratch value for the furthest z found in Update's crown search; it is reset to -999
		/// each frame.
		/// </summary>
		private float tempz;
		/// <summary>
		/// Vibration counts as on when nothing is saved under "vib_on", because the default is 1.
		/// </summary>
		bool vibeOn
		{
			get
			{
				return Saver.GetInt("vib_on", 1) == 1;
			}
		}
		/// <summary>
		/// Setup must run first: it rebuilds the level and places the racers, and
		/// TitleSceneToGameScene then aims the camera from players[0]'s new position.
		/// </summary>
		public void ToNextLevel()
		{
			Debug.Log("to next level");
			confettis[0].SetActive(false);
			confettis[1].SetActive(false);
			Setup();
			TitleSceneToGameScene();
		}
		/// <summary>
		/// Appends in call order, so list position is finishing place; repeated calls for the same
		/// index are not filtered.
		/// </summary>
		public void NotifyFinish(int playerIndex)
		{
			finishOrder.Add(players[playerIndex]);
		}
		public void TitleSceneToGameScene()
		{
			Debug.Log("title to game");
			finishOrder = new List<Player>();
			
			// Gender is read from Saver with 1 as the default; the forward force set below is 25
			// on a boosted race and 12 otherwise.
			players[0].SetPersona(Saver.GetInt("player_gender", 1), "");
            // isAddSpeed均速前进
            players[0].forwardForce = new Vector3(0, 0, isAddSpeed ? 25 : 12);
			Debug.Log("-----加速状态：-----"+ isAddSpeed.ToString()+players[0].forwardForce.z);
            raceProgressBar.Set(0f);

			titleSceneObject.SetActive(false);
			gameSceneObject.SetActive(true);
			
			preGamePage.SetActive(true);
			int currentLevel = Saver.GetInt("current_level", 1);
			int currentSublevel = Saver.GetInt("current_sublevel", 1);
			// The number shown is (level - 1) * 3 + sublevel, e.g. level 2 sublevel 3 shows 6.
			preGameLevelTitleText.text = "关卡 " + GetTotalLevelNum().ToString();
			preGameLevelTitleText.gameObject.SetActive(true);
			preGameLevelTitleText.color = Color.white;
			preGameGoText.gameObject.SetActive(false);
			wallObject.GetComponent<MeshRenderer>().enabled = true;

			// The camera starts at a fixed offset from the human racer; StartSequence later eases
			// it to the follow offset.
			Vector3 camStart = players[0].transform.position + camStartOffset;
			cam.transform.position = camStart;
			cam.transform.eulerAngles = camStartEulerAngles;

			StartCoroutine(StartSequence());
			
			// The path markers only supply positions and scales, which FadeAll can still read
			// while they are inactive.
			preGameLevelTitleTextPath[0].gameObject.SetActive(false);
			preGameLevelTitleTextPath[1].gameObject.SetActive(false);
			
			MrAdManager.LevelStart("level" + Convert.ToString(GetTotalLevelNum()));

			IEnumerator StartSequence()
			{
				// The title slides and scales from path[0] to path[1] over one second, then
				// shrinks and hides while the camera eases into follow position.
				yield return FadeAll(preGameLevelTitleText.transform, preGameLevelTitleTextPath, 1f, Tools.Flavor.SIN);
				
				StartCoroutine(ZoomOut(preGameLevelTitleText.transform, 0.3f, 0.2f, Tools.Flavor.COS));
				
				yield return new WaitForSeconds(0.1f);
				
				Vector3 camFollow = players[0].transform.position + camFollowOffset;
				StartCoroutine(Move(cam.transform, camStart, camFollow, 0.7f, Tools.Flavor.SMOOTH));
				
				yield return new WaitForSeconds(0.5f);
				
				// Start race!
				if(GetTotalLevelNum() == 1)
				{
					tutText.SetActive(true);
				}
				// raceActive turns on 0.5 s before the racers start, so Update already tracks
				// progress and input and LateUpdate follows during that wait.
				Broker.Emit("race_start");
				raceActive = true;
				StartCoroutine(StartRaceAfterDelay());
				// The human racer starts halted; Update clears this on any frame without a touch.
				players[0].haltActive = true;
				wall.StartCycle();

				// The go prompt plays only after the first level, where the tutorial text is shown
				// instead.
				if(GetTotalLevelNum() != 1)
				{
					preGameGoText.gameObject.SetActive(true);
					// ZoomIn scales from the text's current scale, so the later call starts where
					// this one ended and shrinks that scale to 0.9.
					yield return ZoomIn(preGameGoText.transform, 0.5f, 1f, 0.2f, Tools.Flavor.COS);
					yield return new WaitForSeconds(0.25f);
					StartCoroutine(ZoomIn(preGameGoText.transform, 1f, 0.9f, 0.75f, Tools.Flavor.COS));
					yield return new WaitForSeconds(0.5f);
					yield return FadeOut(preGameGoText, 1f, 0f, 0.25f, Tools.Flavor.COS);
				}
				
				
				// Starts racers 0 to 4 only; players[5] is not started here. Clearing finishOrder
				// after the start drops any entries recorded during the countdown.
				IEnumerator StartRaceAfterDelay()
				{
					yield return new WaitForSeconds(0.5f);
					for(int i = 0; i < 5; i++)
					{
						players[i].StartRace();
					}
					finishOrder.Clear();
				}
			}
		}
		/// <summary>
		/// Stops the wall cycle, places confetti 1.5 units to either side of the human racer, and
		/// reports as rank however many players finishOrder holds at this moment.
		/// </summary>
		public void PlayerPlayerFinish()
		{
			wall.StopCycle();
			confettis[0].transform.position = players[0].transform.position + Vector3.left * 1.5f;
			confettis[1].transform.position = players[0].transform.position + Vector3.right * 1.5f;
			confettis[0].SetActive(true);
			confettis[1].SetActive(true);

			raceActive = false;
			Broker.Emit("player_player_finish");
			winText.text = "第" + finishOrder.Count + "名";
			finishNumberText.text = "第" + finishOrder.Count + "名";

			MrAdManager.LevelFinish("level" + Convert.ToString(GetTotalLevelNum()));
			MrAdManager.Event("playerrank", finishOrder.Count.ToString(), "");

			StartCoroutine(PlayerWinPageAnimation());
			StartCoroutine(PlayerWinCameraAnimation());

			// gameTimes stays at 3 once reached, so every later finish shows an interstitial
			// unless the race was boosted; the boost flag is then cleared for the next race.
			gameTimes++;
			if(gameTimes >= 3)
			{
				gameTimes = 3;
				if(!isAddSpeed)
				{
					MrAdManager.Instance.ShowInsert();
				}
			}
			isAddSpeed = false;


			IEnumerator PlayerWinPageAnimation()
			{
				winText.gameObject.SetActive(true);

				yield return ZoomIn(winText.transform, 0.6f, 1f, 0.1f, Tools.Flavor.COS);
				yield return new WaitForSeconds(0.25f);
				StartCoroutine(ZoomIn(winText.transform, 1f, 0.9f, 0.75f, Tools.Flavor.SMOOTH));
				yield return FadeOut(winText, 1f, 0f, 0.75f, Tools.Flavor.SMOOTH);
			}

			// Two camera phases: a 1.5 s linear move to 2 units before the finish line and 2 units
			// lower, pitched to 70 degrees, then a 2.5 s sweep that turns yaw to 180 while moving
			// on.
			IEnumerator PlayerWinCameraAnimation()
			{
				Vector3 startPos = cam.transform.position;
				Vector3 endPos = startPos;
				endPos.z = finishLine.transform.position.z - 2f;
				endPos.y -= 2f;
				
				Vector3 startEulerAngles = cam.transform.eulerAngles;
				Vector3 endEulerAngles = startEulerAngles;
				endEulerAngles.x = 70f;
				
				float time = 0f;
				float dur = 1.5f;
				while(time < dur)
				{
					time += Time.deltaTime;
					float perc = Tools.Juice(time / dur, Tools.Flavor.LINEAR);
					float percAngle = Tools.Juice(time / dur, Tools.Flavor.LINEAR);
					
					Vector3 pos = Vector3.Lerp(startPos, endPos, perc);
					cam.transform.position = pos;
					
					Vector3 eulerAngles = Vector3.Lerp(startEulerAngles, endEulerAngles, percAngle);
					cam.transform.eulerAngles = eulerAngles;
					
					yield return new WaitForEndOfFrame();
				}
				// The wall mesh is hidden between the phases; TitleSceneToGameScene turns it back
				// on.
				wallObject.GetComponent<MeshRenderer>().enabled = false;

				Vector3 nextPos = endPos;
				Vector3 lastPos = startPos;
				// Target z lies twice the first phase's travel beyond the start, minus 4: start z
				// 10 and end z 50 give 10 + 80 - 4 = 86.
				lastPos.z = (endPos.z - startPos.z) * 2f + lastPos.z - 4f;
				lastPos.y -= 4.67f;
				
				Vector3 nextEulerAngles = endEulerAngles;
				nextEulerAngles.y = 180f;
				Vector3 lastEulerAngles = nextEulerAngles;
				// The second phase keeps yaw at 180 and returns pitch to the camera's original x
				// angle.
				lastEulerAngles.x = startEulerAngles.x;
				
				time = 0f;
				dur = 2.5f;
				bool endScreenTriggered = false;
				while(time < dur)
				{
					time += Time.deltaTime;
					float posPerc = Tools.Juice(time / dur, Tools.Flavor.SIN);
					float anglePerc = Tools.Juice(time / dur, Tools.Flavor.SIN);
					
					// The victory page opens once, when the eased angle passes 90 percent, shortly
					// before the sweep ends.
					if(!endScreenTriggered && anglePerc > 0.9f)
					{
						endScreenTriggered = true;
						victoryPage.Present();
						endProgressBar.Show();
						preGamePage.SetActive(false);
					}
					
					Vector3 pos = Vector3.Lerp(nextPos, lastPos, posPerc);
					cam.transform.position = pos;
					
					Vector3 eulerAngles = Vector3.Lerp(nextEulerAngles, lastEulerAngles, anglePerc);
					cam.transform.eulerAngles = eulerAngles;
					
					yield return new WaitForEndOfFrame();
				}
			}
		}
		int GetCurrentLevelNum()
		{
			int currentLevel = Saver.GetInt("current_level", 1);
			int currentSublevel = Saver.GetInt("current_sublevel", 1);
			int cstotal = (currentLevel - 1) * 3 + currentSublevel;
			return cstotal;
		}
		/// <summary>
		/// Creates six racers from the template: index 0 is the human, 1 to 4 are the AI racers set
		/// up in Setup, and 5 is the one Setup hands to the wall. Must run before Setup, which
		/// indexes players up to 5.
		/// </summary>
		public void Make()
		{
			players = new Player[6];
			for(int i = 0; i < 6; i++)
			{
				GameObject go = Instantiate(playerTemplate);
				players[i] = go.GetComponent<Player>();
			}
			// The template is deactivated only after cloning, so the clones stay active.
			playerTemplate.SetActive(false);

			#region oops...
			if(playerTemplate.GetComponent<WoodManShadow>().shadow != null) playerTemplate.GetComponent<WoodManShadow>().shadow.SetActive(false);
			#endregion

			players[0].isPlayer = true;
			players[0].playerIndex = 0;
		}
		public bool IsVisionOn()
		{
			return wall.visionOn;
		}
		public void Setup()
		{
			Debug.Log("setup");

			int currentLevel = Saver.GetInt("current_level", 1);

			// Set colors
			int colorIndex = (currentLevel - 1) % floorColors.Length;
			Color col = Color.clear;
			// All but the last two materials get the base color; the last two get it darkened to
			// 70 and 65 percent, with alpha unchanged. This needs at least two materials.
			for(int i = 0; i < floorMats.Length - 2; i++)
			{
				floorMats[i].color = floorColors[colorIndex];
			}
			col = floorColors[colorIndex];
			float perc = 0.7f;
			col.r *= perc;
			col.g *= perc;
			col.b *= perc;
			floorMats[floorMats.Length - 2].color = col;
			col = floorColors[colorIndex];
			perc = 0.65f;
			col.r *= perc;
			col.g *= perc;
			col.b *= perc;
			floorMats[floorMats.Length - 1].color = col;
			dangerMat.color = dangerColors[colorIndex];
				
			finishOrder.Clear();
			
			// Delete old
			if(!!level) Destroy(level);
			
			// Make new
			int totalLevelCount = GetTotalLevelNum() - 1;
			if(totalLevelCount >= levelTemplates.Length)
			{
				totalLevelCount = Random.Range(0, levelTemplates.Length);
			}
			GameObject levelObj = levelTemplates[totalLevelCount];
			level = Instantiate<GameObject>(levelObj);
			level.SetActive(true);
			
			// Align
			Level levelScript = level.GetComponent<Level>();
			
			// 起点
			Vector3 prevPosDiff = level.transform.position - levelScript.span[0].transform.position;
			Vector3 startDiff = startSpan[1].transform.position - startObject.transform.position;
			Vector3 newPos = startObject.transform.position + startDiff + prevPosDiff;
			level.transform.position = newPos;
			
			level.SetActive(true);
			
			// 终点
			Vector3 endDiff = levelScript.span[1].transform.position - level.transform.position;
			Vector3 endDiff2 = endObject.transform.position - endSpan[0].transform.position;
			newPos = level.transform.position + endDiff + endDiff2;
			endObject.transform.position = newPos;
			
			// Update ref
			levelObj.SetActive(false);
			startSpan[0].SetActive(false);
			startSpan[1].SetActive(false);
			endSpan[0].SetActive(false);// 怪物发射
			endSpan[1].SetActive(false);// 奖励跑道
			levelScript.span[0].SetActive(false);
			levelScript.span[1].SetActive(false);
			startSpan[0].SetActive(false);
			
			// Create player starter
			int[] indices = {0, 1, 2, 3, 4};
			playerIndicesByLane = new int[5];
			Reshuffle(ref indices);
			float startX = startObject.transform.position.x - playerSeparation * 2f;
			for(int i = 0; i < 5; i++)
			{
				// Pos
				int index = indices[i];
				Vector3 pos = new Vector3(startX + index * playerSeparation, startObject.transform.position.y + playerVertDistFromStart, startObject.transform.position.z + playerZDistFromStart);
				players[i].transform.position = pos;
				
				// Set ref
				playerIndicesByLane[index] = i;
			}

			// Monster set starting pos
			players[5].transform.position = endObject.transform.position + Vector3.up * playerVertDistFromStart;

			// Get names for AI
			List<string> nameList = new List<string>();
			// Makes up to 50 random draws to collect four distinct names, then pads with possibly
			// repeated names; names must not be empty.
			for(int i = 0; i < 50; i++)
			{
				if(nameList.Count == 4)
				{
					break;
				}
				string newName = names[Random.Range(0, names.Length)];
				if(!nameList.Contains(newName))
				{
					nameList.Add(newName);
				}
			}
			while(nameList.Count < 4)
			{
				nameList.Add(names[Random.Range(0, names.Length)]);
			}
			// AI display names come from NameCreater; the list needs at least four entries for the
			// loop below.
			List<string> actualNameList = NameCreater.GetName(4, 0);
			
			// Setup AI players
			for(int i = 1; i < 5; i++)
			{
				players[i].SetPersona(Random.Range(0, players[i].personas.Length), actualNameList[i - 1]);
				players[i].playerIndex = i;
			}
			
			// Tell players to go to start pos
			for(int i = 0; i < 5; i++)
			{
				players[i].ApproachStartingLine();
			}
			
			// Setup monster wrangler
			players[5].SetPersona(Random.Range(0, players[5].personas.Length), "");
			// players[5] becomes the wall's monitored racer, and its shadow is hidden.
			wall.monitorPlayer = players[5];
			players[5].GetComponent<WoodManShadow>().shadow.SetActive(false);
		}
		/// <summary>
		/// Maps lanes 0 to 4 through playerIndicesByLane, which Setup fills.
		/// </summary>
		public Player GetPlayerAtLane(int i)
		{
			return players[playerIndicesByLane[i]];
		}
		// Start is called before the first frame update
		void Start()
		{
			// camStartEulerAngles is then taken from the scene camera, replacing any inspector
			// value.
			HapticSetup();

			// Store cam start euler angles
			camStartEulerAngles = cam.transform.eulerAngles;

			// Make sure correct objects are active at start
			for(int i = 0; i < levelTemplates.Length; i++)
			{
				// Templates are only cloned, so they are kept inactive in the scene.
				levelTemplates[i].SetActive(false);
			}
		}

		// Update is called once per frame
		void Update()
		{
			// Each frame all crowns are cleared, and one is shown on the racer with the greatest z
			// among those with a non-empty playername or the human flag; ties keep the lower index
			// because the comparison is strict.
			if (players != null && players.Length >0)
			{
				for (int i = 0; i < players.Length; i++)
				{
					players[i].crown.SetActive(false);
				}
				tempz = -999;
				for (int i = 0; i < players.Length; i++)
				{
					if (players[i].playername != "" || players[i].isPlayer)
					{
						if (players[i].transform.position.z > tempz)
						{
							tempz = players[i].transform.position.z;
							crownIndex = i;
						}
					}
				}

				players[crownIndex].crown.SetActive(true);

			}

			// With more than five racers, the wall's monitor is pinned 1.6 up and 7.7 forward of
			// endObject.
			if (players != null && players.Length > 5 && endObject)
            {
				wall.monitor.transform.position = endObject.transform.position + new Vector3(0, 1.6f, 7.7f);
			}

			if(raceActive)
			{
				// Progress is the human racer's z travel as a fraction of the start-to-finish
				// distance: start 0, finish 100 and z 25 give 0.25. It is not clamped.
				float length = finishLine.transform.position.z - startObject.transform.position.z;
				float prog = (players[0].transform.position.z - startObject.transform.position.z) / length;
				raceProgressBar.Set(prog);


				// Start race
				if(Input.touchCount > 0)
				{
					// While any touch is held the human racer is halted; the tutorial hint hides
					// once the racer is past 20 percent progress.
					players[0].haltActive = true;
					if(tutText.active && prog > 0.2f)
					{
						tutText.SetActive(false);
					}
				}
				else
				{
					// On the frame a held touch is released, a boosted race plays the smoke
					// effect.
					if (players[0].haltActive)
					{
						if (isAddSpeed)
						{
                            players[0].smoke.Play();
                        }
					}
					players[0].haltActive = false;
				}
			}
		}
		void LateUpdate()
		{
			// Cam update
			if(raceActive && !players[0].gettingRagged)
			{
				// Each frame the camera closes camFollowAmount of the gap to the follow point, so
				// 0.2 covers a fifth of it; following pauses while gettingRagged is set.
				Vector3 camNext = players[0].transform.position + camFollowOffset;
				Vector3 cur = cam.transform.position;
				cam.transform.position = Vector3.Lerp(cur, camNext, camFollowAmount);
			}
		}
		#region Generalist animations
		/// <summary>
		/// Moves and scales obj from path[0] to path[1] over dur with the given easing, then snaps
		/// to the exact end values.
		/// </summary>
		IEnumerator FadeAll(Transform obj, Transform[] path, float dur, Tools.Flavor flavor)
		{
			Vector3 startPos = path[0].position;
			Vector3 startScale = path[0].localScale;
			Vector3 endPos = path[1].position;
			Vector3 endScale = path[1].localScale;
			float time = 0f;
			while(time < dur)
			{
				time += Time.deltaTime;
				float perc = Tools.Juice(time / dur, flavor);
				Vector3 pos = Vector3.Lerp(startPos, endPos, perc);
				obj.position = pos;
				Vector3 scale = Vector3.Lerp(startScale, endScale, perc);
				obj.localScale = scale;
				yield return new WaitForEndOfFrame();
			}
			obj.position = endPos;
			obj.localScale = endScale;
		}
		IEnumerator Move(Transform obj, Vector3 start, Vector3 end, float dur, Tools.Flavor flavor)
		{
			float time = 0f;
			while(time < dur)
			{
				time += Time.deltaTime;
				float perc = Tools.Juice(time / dur, flavor);
				Vector3 pos = Vector3.Lerp(start, end, perc);
				obj.position = pos;
				yield return new WaitForEndOfFrame();
			}
			obj.position = end;
		}
		/// <summary>
		/// Both scalars multiply the scale the object has when called, so consecutive calls
		/// compound.
		/// </summary>
		IEnumerator ZoomIn(Transform obj, float startScalar, float endScalar, float dur, Tools.Flavor flavor)
		{
			Vector3 startScale = obj.localScale * startScalar;
			Vector3 endScale = obj.localScale * endScalar;
			float time = 0f;
			while(time < dur)
			{
				time += Time.deltaTime;
				float perc = Tools.Juice(time / dur, flavor);
				Vector3 scale = Vector3.Lerp(startScale, endScale, perc);
				obj.localScale = scale;
				yield return new WaitForEndOfFrame();
			}
			obj.localScale = endScale;
		}
		/// <summary>
		/// Shrinks by scalar, then restores the original scale and deactivates, so the next
		/// activation starts at full size.
		/// </summary>
		IEnumerator ZoomOut(Transform obj, float scalar, float dur, Tools.Flavor flavor)
		{
			Vector3 startScale = obj.localScale;
			Vector3 endScale = startScale * scalar;
			float time = 0f;
			while(time < dur)
			{
				time += Time.deltaTime;
				float perc = Tools.Juice(time / dur, flavor);
				Vector3 scale = Vector3.Lerp(startScale, endScale, perc);
				obj.localScale = scale;
				yield return new WaitForEndOfFrame();
			}
			obj.localScale = startScale;
			obj.gameObject.SetActive(false);
		}
		/// <summary>
		/// After the fade, alpha returns to 1 and the object is deactivated, so the text shows
		/// opaque the next time it is enabled.
		/// </summary>
		IEnumerator FadeOut(Text text, float startAlpha, float endAlpha, float dur, Tools.Flavor flavor)
		{
			float time = 0f;
			while(time < dur)
			{
				time += Time.deltaTime;
				float perc = Tools.Juice(time / dur, flavor);
				float alpha = Mathf.Lerp(startAlpha, endAlpha, perc);
				Color col = text.color;
				col.a = alpha;
				text.color = col;
				yield return new WaitForEndOfFrame();
			}
			Color colf = text.color;
			colf.a = 1f;
			text.color = colf;
			text.gameObject.SetActive(false);
		}
		/// <summary>
		/// In-place Fisher-Yates shuffle: integer Random.Range excludes its upper bound, so
		/// position i swaps with some j from i to the last index, possibly itself.
		/// </summary>
		void Reshuffle(ref int[] arr)
		{
			for(int i = 0; i < arr.Length; i++)
			{
				int temp = arr[i];
				int rand = Random.Range(i, arr.Length);
				arr[i] = arr[rand];
				arr[rand] = temp;
			}
		}
		#endregion
		#region Unrefactored
		/// <summary>
		/// Flat level count with three sublevels per level: level 3 sublevel 1 gives 7.
		/// </summary>
		int GetTotalLevelNum()
		{
			int currentLevel = Saver.GetInt("current_level", 1);
			int currentSublevel = Saver.GetInt("current_sublevel", 1);
			int cstotal = (currentLevel - 1) * 3 + currentSublevel;
			return cstotal;
		}
		#endregion
		#region Haptic
		/// <summary>
		/// Uses Android Java interop to read the VIRTUAL_KEY feedback constant and the activity's
		/// mUnityPlayer field for later Haptic calls.
		/// </summary>
		void HapticSetup()
		{
			AndroidJavaClass jcFeedbackConsts = new AndroidJavaClass("android.view.HapticFeedbackConstants");
			hapticFeedbackConstantsKey = jcFeedbackConsts.GetStatic<int>("VIRTUAL_KEY");
			
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			unityPlayer = jc.GetStatic<AndroidJavaObject>("currentActivity").Get<AndroidJavaObject>("mUnityPlayer");
		}
		/// <summary>
		/// Returns false without calling Java when vibration is off; otherwise it returns
		/// performHapticFeedback's result.
		/// </summary>
		public bool Haptic()
		{
			if(!vibeOn) return false;
			return unityPlayer.Call<bool>("performHapticFeedback", hapticFeedbackConstantsKey);
		}
		#endregion
	}
}
