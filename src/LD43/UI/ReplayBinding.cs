using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

namespace MideLix.LD43.UI
{
	/// <summary>
	/// This behaviour provides a simple method to restart the game from the start. 
	/// </summary>
    public class ReplayBinding : MonoBehaviour
    {
        public void Replay()
        {
            // Loads by name, so a scene called "Game" must be in the build settings.
            SceneManager.LoadScene("Game");
        }
    }
}
