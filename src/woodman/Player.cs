using System.Collections;
using UnityEngine;

namespace woodman
{
    public enum PlayerState
    {
        Idle,
        Going,
        Halted,
        GoingBack,
        Finished
    }

    /// <summary>
    /// One runner of the course (slot 0 the human, 1-4 AI, 5 the guard). After StartRace the human
    /// runs while haltActive is set; AI runners run while the guard does not look, a few react late.
    /// Crossing the finish line is reported once.
    /// </summary>
    public class Player : MonoBehaviour
    {
        public Course course;
        public bool isPlayer;
        public int playerIndex;
        public string playername = "";
        public GameObject[] personas;
        public Vector3 forwardForce;
        public bool haltActive;
        public PlayerState state;
        public bool gettingRagged;
        public GameObject crown;
        public ParticleSystem smoke;
        public Animator animator;

        Vector3 startPos;
        float looked;
        float reaction;

        public void SetPersona(int index, string name)
        {
            for (int i = 0; i < personas.Length; i++)
            {
                personas[i].SetActive(i == index);
            }
            playername = name;
        }

        /// <summary>
        /// Takes the spot Setup placed the runner on as its start, ready for the next race.
        /// </summary>
        public void ApproachStartingLine()
        {
            StopAllCoroutines();
            startPos = transform.position;
            transform.rotation = Quaternion.identity;
            gettingRagged = false;
            state = PlayerState.Idle;
            animator.SetBool("Grounded", true);
        }

        public void StartRace()
        {
            state = PlayerState.Halted;
            if (!isPlayer)
            {
                forwardForce = new Vector3(0, 0, Random.Range(8f, 11f));
            }
        }

        /// <summary>
        /// Caught moving: the runner is thrown back to its start (ragged: the camera waits).
        /// </summary>
        public void GoBack(bool ragged)
        {
            if (isPlayer)
            {
                course.Haptic();
            }
            state = PlayerState.GoingBack;
            reaction = 0f;
            gettingRagged = ragged;
            StartCoroutine(Back(transform.position));

            IEnumerator Back(Vector3 from)
            {
                for (float time = 0f; time < 1f; time += Time.deltaTime)
                {
                    transform.position = Vector3.Lerp(from, startPos, Tools.Juice(time, Tools.Flavor.SMOOTH));
                    yield return null;
                }
                transform.position = startPos;
                gettingRagged = false;
                state = PlayerState.Halted;
            }
        }

        // After the wall's coroutine, so a runner that stops on the guard's first look is safe.
        void LateUpdate()
        {
            if (state != PlayerState.Going && state != PlayerState.Halted)
            {
                return;
            }
            bool run = haltActive;
            if (!isPlayer)
            {
                if (!course.IsVisionOn())
                {
                    looked = 0f;
                    reaction = Random.value < 0.1f ? 0.3f : 0f;
                }
                else
                {
                    looked += Time.deltaTime;
                }
                run = looked <= reaction;
            }
            state = run ? PlayerState.Going : PlayerState.Halted;
            if (run)
            {
                transform.position += forwardForce * Time.deltaTime;
            }
            if (transform.position.z >= course.finishLine.transform.position.z)
            {
                state = PlayerState.Finished;
                course.NotifyFinish(playerIndex);
                CompletePanel.AddName(isPlayer ? "" : playername);
                if (isPlayer)
                {
                    course.PlayerPlayerFinish();
                }
            }
        }
    }
}
