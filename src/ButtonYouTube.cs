/*
 * Opens a video channel page with a subscribe prompt when invoked.
 */
using UnityEngine;

public class ButtonYouTube : MonoBehaviour {

		public void OpenUrlYouTube()
		{
				Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID?sub_confirmation=1");
		}
}
