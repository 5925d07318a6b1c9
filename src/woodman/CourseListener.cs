using System.Collections;
using UnityEngine;

namespace woodman
{
    /// <summary>
    /// Answers the runner's events on the course: the first start leaves the title for the race,
    /// the human's finish opens the result panel (a frame later, after the course has reported the
    /// finished level), the next start hides the victory page.
    /// </summary>
    public class CourseListener : Listener
    {
        public override void Send(string e)
        {
            Course course = GetComponent<Course>();
            if (e == "home_start_button_tapped")
            {
                course.TitleSceneToGameScene();
            }
            else if (e == "player_player_finish")
            {
                StartCoroutine(OpenResult());
            }
            else if (e == "finish_next_button_tapped")
            {
                course.victoryPage.gameObject.SetActive(false);
            }
        }

        IEnumerator OpenResult()
        {
            yield return null;
            UIManager.Instance.GetPanel(PanelType.CompletePanel).OnEnter();
        }
    }
}
