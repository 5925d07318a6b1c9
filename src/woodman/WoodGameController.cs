using UnityEngine;

namespace woodman
{
    /// <summary>
    /// Opens and closes the runner mini-game over the main screen.
    /// </summary>
    public class WoodGameController : MonoBehaviour
    {
        public static WoodGameController Instance;
        public Course course;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Shows the runner world; the first time it makes the runners and the first level.
        /// </summary>
        public void StartWoodGame()
        {
            course.gameObject.SetActive(true);
            if (course.players.Length == 0)
            {
                course.Make();
                course.Setup();
            }
            foreach (Player player in course.players)
            {
                player.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Hides the runner world (runners included) and brings the main screen back.
        /// </summary>
        public void CloseWoodGame()
        {
            foreach (Player player in course.players)
            {
                // Runners still on the course stop, so none finishes into the next race.
                player.state = PlayerState.Idle;
                player.gameObject.SetActive(false);
            }
            course.gameObject.SetActive(false);
            MainPanel mainPanel = (MainPanel)UIManager.Instance.GetPanel(PanelType.MainPanel);
            mainPanel.ShowMainPanel();
            mainPanel.OnEnter();
        }
    }
}
