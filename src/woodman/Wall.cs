/*
 * Runs a repeating red-light/green-light round: a countdown of signs, then a monitor whose
 * triangular vision cone sweeps the course and sends back players caught moving. StartCycle resets
 * signs, prongs and mesh, then starts the Mu coroutine. Mu drives the signs, sounds, monitor
 * rotation and the visionOn flag, and ends by setting restartCycle so that Update calls StartCycle
 * again. Update tests players against the triangle formed by the monitor and its two prongs while
 * visionOn is set, and keeps monitorPlayer on the monitor's pose. Start must run before
 * StartCycle, because it fills allSigns and builds the mesh and prong start positions.
 */
using UnityEngine;
using System.Collections;

namespace woodman {

	public class Wall : MonoBehaviour {
		[Header("Signs")] 
		public Canvas signCanvas;
		public GameObject greenLightSign;
		public GameObject green3Sign;
		public GameObject green2Sign;
		public GameObject green1Sign;
		public GameObject redLightSign;
		public GameObject youMoveSign;
		/// <summary>
		/// Filled by Start in a fixed order; ResetSigns walks it to undo every pop animation.
		/// </summary>
		public GameObject[] allSigns;
		/// <summary>
		/// Captured from youMoveSign in Start before any pop rescales it; every sign is restored to
		/// this size.
		/// </summary>
		public Vector3 fullSignSize;
		
		[Header("Monitor")]
		public Player monitorPlayer;
		public GameObject monitor;
		/// <summary>
		/// Set by MakeTri to the triangle's far corners so StartCycle can reopen the cone after
		/// CollapseVision narrows it.
		/// </summary>
		public Vector3[] monitorProngsStartPositions;
		public Transform[] monitorProngs;
		public float laserAngularSpeed;
		/// <summary>
		/// Gates the caught-player check in Update; Mu sets it 0.4 s into the red-light sweep and
		/// clears it at the end.
		/// </summary>
		public bool visionOn;

		[Header("Triangle")] 
		public Vector3[] vertices;
		public int[] indices;

		[Header("Course")] 
		public Course course;

		[Header("Cycle")] 
		public bool restartCycle;
		/// <summary>
		/// Handle to the running Mu so StopCycle can stop it; it must be set by StartCycle first.
		/// </summary>
		public Coroutine cycle;
		
		public void StartCycle() {
			restartCycle = false;
			signCanvas.gameObject.SetActive(true);
			ResetSigns();
			// Prongs go back to full width before UpdateTri, so the mesh and the hit test both use
			// the wide cone again.
			monitorProngs[0].localPosition = monitorProngsStartPositions[0];
			monitorProngs[1].localPosition = monitorProngsStartPositions[1];
			UpdateTri();
			monitorPlayer.animator.SetBool("Grounded", true);
			monitorPlayer.gameObject.SetActive(true);
			cycle = StartCoroutine(Mu());
		}
		
		public void StopCycle() {
			StopCoroutine(cycle);
			visionOn = false;
			ResetSigns();
			HideAllSigns();
			signCanvas.gameObject.SetActive(false);
			monitor.SetActive(false);
			monitorPlayer.gameObject.SetActive(false);
			monitorPlayer.GetComponent<WoodManShadow>().shadow.SetActive(false);
		}

		void Start() {
			fullSignSize = youMoveSign.transform.localScale;
			allSigns = new GameObject[6];
			allSigns[0] = green1Sign;
			allSigns[1] = green2Sign;
			allSigns[2] = green3Sign;
			allSigns[3] = greenLightSign;
			allSigns[4] = redLightSign;
			allSigns[5] = youMoveSign;
			MakeTri();
			HideAllSigns();
			// Monitor rests at -90 yaw and stays hidden until the red light.
			monitor.transform.localEulerAngles = new Vector3(0, -90 ,0);
			monitor.SetActive(false);
		}

		void Update() {
			if (restartCycle) StartCycle();
			if (visionOn) {
				// Checks players 0 to 4; only those in the Going state are sent back, and each
				// catch replaces the current sign with youMoveSign.
				for (int i = 0; i < 5; i++) {
					if (PointInTriangle(course.players[i].transform.position, monitor.transform.position,
						monitorProngs[0].transform.position, monitorProngs[1].transform.position)
						&& course.players[i].state == PlayerState.Going) {
						course.players[i].GoBack(true);
						HideAllSigns();
						youMoveSign.SetActive(true);
						StartCoroutine(InstantPop(youMoveSign));
					}
				}
			}
			// Runs every frame, even while the monitor is hidden.
			monitorPlayer.transform.rotation = monitor.transform.rotation;
			monitorPlayer.transform.position = monitor.transform.position;
		}
		
		/// <summary>
		/// Apex at the origin, corners at (-100,0,100) and (100,0,100): a cone 200 units wide at
		/// 100 units ahead on local z. The prongs sit on the corners so their world positions feed
		/// PointInTriangle.
		/// </summary>
		void MakeTri() {
			vertices = new Vector3[3];
			vertices[0] = Vector3.zero;
			vertices[1] = new Vector3(-100, 0, 100);
			vertices[2] = new Vector3(100, 0, 100);
			indices = new int[3];
			indices[0] = 0;
			indices[1] = 1;
			indices[2] = 2;
			monitorProngsStartPositions = new Vector3[2];
			monitorProngsStartPositions[0] = vertices[1];
			monitorProngsStartPositions[1] = vertices[2];
			monitorProngs[0].localPosition = vertices[1];
			monitorProngs[1].localPosition = vertices[2];
			Mesh mesh = new Mesh();
			monitor.GetComponent<MeshFilter>().mesh = mesh;
			mesh.vertices = vertices;
			mesh.triangles = indices;
		}

		/// <summary>
		/// Mesh.vertices must be reassigned as a whole array for Unity to apply the change.
		/// </summary>
		void UpdateTri() {
			vertices[1] = monitorProngs[0].localPosition;
			vertices[2] = monitorProngs[1].localPosition;
			monitor.GetComponent<MeshFilter>().mesh.vertices = vertices;
		}

		void ResetSigns() {
			for (int i = 0; i < allSigns.Length; i++) {
				GameObject sign = allSigns[i];
				sign.transform.localScale = fullSignSize;
				sign.transform.localRotation = Quaternion.identity;
			}
		}

		void HideAllSigns() {
			greenLightSign.SetActive(false);
			green3Sign.SetActive(false);
			green2Sign.SetActive(false);
			green1Sign.SetActive(false);
			redLightSign.SetActive(false);
			youMoveSign.SetActive(false);
		}

		/// <summary>
		/// Each prong moves 49.6% of the way toward the other, so they stop just short of meeting.
		/// With prongs at x = -100 and 100, dir is 200 and the ends are -0.8 and 0.8.
		/// </summary>
		IEnumerator CollapseVision(float dur, Tools.Flavor flavor) {
			Vector3 leftStart = monitorProngs[0].localPosition;
			Vector3 rightStart = monitorProngs[1].localPosition;
			Vector3 dir = (rightStart - leftStart);
			Vector3 leftEnd = leftStart + dir * 0.5f * 0.992f;
			Vector3 rightEnd = rightStart - dir * 0.5f * 0.992f;

			float time = 0;
			while (time < dur) {
				time += Time.deltaTime;
				float act = Tools.Juice(time/dur, flavor);
				Vector3 leftPos = Vector3.Lerp(leftStart, leftEnd, act);
				monitorProngs[0].transform.localPosition = leftPos;
				Vector3 rightPos = Vector3.Lerp(rightStart, rightEnd, act);
				monitorProngs[1].transform.localPosition = rightPos;
				UpdateTri();
				yield return new WaitForEndOfFrame();
			}
		}

		/// <summary>
		/// Applies per-frame increments instead of an absolute angle, so the turn adds to whatever
		/// orientation the transform already has.
		/// </summary>
		IEnumerator RotateY(Transform go, float deltaY, float dur, Tools.Flavor flavor) {
			float startY = 0;
			float endY = deltaY;
			float prevY = startY;
			float time = 0;
			while (time < dur) {
				time += Time.deltaTime;
				float act = Tools.Juice(time/dur, flavor);
				float angularY = Mathf.Lerp(startY, endY, act);
				float deltaAngularY = angularY - prevY;
				prevY = angularY;
				go.Rotate(new Vector3(0, deltaAngularY, 0), Space.Self);
				yield return new WaitForEndOfFrame();
			}
		}

		IEnumerator RandomPop(GameObject sign, float wait) {
			HideAllSigns();
			sign.SetActive(true);
		    // Integer Random.Range excludes the upper bound, so each of the three pop styles has
		    // an equal chance.
		    var c = Random.Range(0, 3);
			if (c == 0) yield return BoringPop(sign);
			if (c == 1) yield return OvershootPop(sign);
			if(c == 2) yield return ShakePop(sign);
			yield return new WaitForSeconds(wait);
		}

		IEnumerator InstantPop(GameObject sign) {
			sign.SetActive(true);
			// The sign is full size at once; the 0.5 s wait only delays when this coroutine
			// finishes.
			sign.transform.localScale = fullSignSize;
			yield return new WaitForSeconds(0.5f);
		}

		IEnumerator BoringPop(GameObject sign) {
			yield return ZoomIn(sign.transform, 0f, 1f, 0.4f, Tools.Flavor.COS);
			yield return new WaitForSeconds(0.5f);
		}
		
		IEnumerator OvershootPop(GameObject sign) {
			Vector3 oldS = sign.transform.localScale;
			yield return ZoomIn(sign.transform, 0f, 1.4f, 0.2f, Tools.Flavor.COS);
			// ZoomIn scales relative to the current scale. The first call ends at 1.4× the
			// original, so this call goes from 1.4× to 1.4 × 4/7 = 0.8× before the scale snaps
			// back to oldS.
			yield return ZoomIn(sign.transform, 1f, 4f/7f, 0.4f, Tools.Flavor.SIN);
			sign.transform.localScale = oldS;
		}

		IEnumerator ShakePop(GameObject sign) {
			// The zoom is started rather than yielded, so it runs alongside the 0.8 s shake.
			StartCoroutine(ZoomIn(sign.transform, 0f, 1f, 0.3f, Tools.Flavor.COS));
			yield return Shake(sign.transform, 0.8f, Tools.Flavor.LINEAR);
		}

		/// <summary>
		/// Both scalars multiply the scale at call time, so chained calls compound. The last line
		/// snaps to endScale in case the final frame overshoots.
		/// </summary>
		IEnumerator ZoomIn(Transform obj, float startScalar, float endScalar, float dur, Tools.Flavor flavor) {
			Vector3 startScale = obj.localScale * startScalar;
			Vector3 endScale = obj.localScale * endScalar;
			float time = 0;
			while (time < dur) {
				time += Time.deltaTime;
				float p = Tools.Juice(time/dur, flavor);
				Vector3 ls = Vector3.Lerp(startScale, endScale, p);
				obj.localScale = ls;
				yield return new WaitForEndOfFrame();
			}
			obj.localScale = endScale;
		}
		
		IEnumerator Shake(Transform obj, float dur, Tools.Flavor flavor) {
			float startX = 0;
			float endX = 1f;
			float shakeMagStart = 20f;
			float shakeMagEnd = 10f;
			float time = 0;
			while (time < dur) {
				time += Time.deltaTime;
				float act = Tools.Juice(time/dur, flavor);
				float shakeMag = Mathf.Lerp(shakeMagStart, shakeMagEnd, Tools.Juice(time/dur, Tools.Flavor.SIN));
				float interpolant = Mathf.Lerp(startX, endX, act);
				// As interpolant goes from 0 to 1, PingPong sweeps 0→1 five times. The z angle
				// swings between ±shakeMag/2, which shrinks from ±10° to ±5°.
				Vector3 shakeLE = new Vector3(0, 0, -shakeMag * 0.5f + Mathf.PingPong(interpolant*5f, 1)*shakeMag); 
				obj.transform.localEulerAngles = shakeLE;
				yield return new WaitForEndOfFrame();
			}
			obj.localEulerAngles = Vector2.zero;
		}
		
		float Area(float x1, float y1, float x2, float y2, float x3, float y3) {
			return Mathf.Abs((x1*(y2-y3) + x2*(y3-y1) + x3*(y1-y2))/2.0f);
		}
		
		/// <summary>
		/// Barycentric sign test on the XZ plane only, ignoring height. s and t are scaled
		/// coordinates along the p0→p2 and p0→p1 edges, and A is twice the signed area. Branching
		/// on A's sign handles either winding, and points on an edge count as inside.
		/// </summary>
		public static bool PointInTriangle(Vector3 p, Vector3 p0, Vector3 p1, Vector3 p2) {
			var s = p0.z * p2.x - p0.x * p2.z + (p2.z - p0.z) * p.x + (p0.x - p2.x) * p.z;
			var t = p0.x * p1.z - p0.z * p1.x + (p0.z - p1.z) * p.x + (p1.x - p0.x) * p.z;
			if ((s < 0) != (t < 0)) return false;
			var A = -p1.z * p2.x + p0.z * (p2.x - p1.x) + p0.x * (p1.z - p2.z) + p1.x * p2.z;
			return A < 0 ? (s <= 0 && s + t >= A) : (s >= 0 && s + t <= A);
		}

		IEnumerator Mu() {
			
			// Green light gets an extra 0.5 s hold; the 3-2-1 signs that follow each play a sound
			// and wait no extra time.
			yield return RandomPop(greenLightSign, 0.5f);
			SoundControl.Instance.PlaySound("倒计时", 1f);
			yield return RandomPop(green3Sign, 0f);
			SoundControl.Instance.PlaySound("倒计时", 1f);
			yield return RandomPop(green2Sign, 0f);
			SoundControl.Instance.PlaySound("倒计时", 1f);
			yield return RandomPop(green1Sign, 0f);
			HideAllSigns();
			SoundControl.Instance.PlaySound("卡通报警", 1f);
			redLightSign.SetActive(true);
			// The red sign shakes in parallel while the monitor appears.
			StartCoroutine(ShakePop(redLightSign));
			monitor.SetActive(true);
			// Three times in four the monitor starts at -75° and turns -100° over one second,
			// ending at -175°. Otherwise it mirrors this, from 75° to 175°.
			if (Random.value < 0.75f) { // Spin FORWARD
				monitor.transform.localEulerAngles = new Vector3(0, -75, 0);
				StartCoroutine(RotateY(monitor.transform, -100, 1f, Tools.Flavor.SIN));
			}
			else { // Spin BACK
				monitor.transform.localEulerAngles = new Vector3(0, 75, 0);
				StartCoroutine(RotateY(monitor.transform, 100, 1f, Tools.Flavor.SIN));
			}
			
			yield return new WaitForSeconds(.4f);
			// Catching starts partway through the sweep, so players have 0.4 s of red light before
			// they can be caught.
			visionOn = true;
			// show vision
			yield return new WaitForSeconds(.6f);
			// narrow vision
			// snapshot victim
			int victimIndex = Random.Range(0, 5);
			victimIndex = 2;
			Player victim = course.GetPlayerAtLane(victimIndex);
			// The cone narrows over 0.5 s while the monitor slerps to face the chosen lane. The y
			// component is flattened so it only turns horizontally.
			StartCoroutine(CollapseVision(0.5f, Tools.Flavor.COS));
			float time = 0;
			float dur = 0.5f;
			Quaternion startRot = monitor.transform.rotation;
			var fwd = victim.transform.position - monitor.transform.position;
			fwd.y = 0f;
			Quaternion endRot = Quaternion.LookRotation(fwd, Vector3.up);
			while (time < dur) {
				time += Time.deltaTime;
				float interpolant = Tools.Juice(time/dur, Tools.Flavor.COS);
				Quaternion slerp = Quaternion.Slerp(startRot, endRot, interpolant);
				monitor.transform.rotation = slerp;
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(1.5f);
			
			// Look at miss
			int misIndex = Random.Range(0,5);
			while (misIndex == victimIndex) misIndex = Random.Range(0,5);
			// Re-rolls until the lane differs from the victim's.
			Player miss = course.GetPlayerAtLane(misIndex);
			 time = 0;
			 dur = 0.30f;
			 startRot = monitor.transform.rotation;
		     fwd = miss.transform.position - monitor.transform.position;
			fwd.y = 0f;
			 endRot = Quaternion.LookRotation(fwd, Vector3.up);
			while (time < dur) {
				time += Time.deltaTime;
				float interpolant = Tools.Juice(time/dur, Tools.Flavor.SMOOTH);
				Quaternion slerp = Quaternion.Slerp(startRot, endRot, interpolant);
				monitor.transform.rotation = slerp;
				yield return new WaitForEndOfFrame();
			}
			
			yield return new WaitForSeconds(1f);
			// Vision ends and the monitor resets before hiding. After another second, restartCycle
			// hands control back to Update for the next round.
			visionOn = false;
			monitor.transform.localEulerAngles = Vector3.zero;
			monitor.SetActive(false);
			yield return new WaitForSeconds(1f);
			restartCycle = true;
		}
	}
}
