/*
 * Shows one numbered level button, locked or unlocked by comparing its index with
 * GameManager.HighestLevel; on click it stores that index as the current level and asks
 * GameManager to start the game.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VelnoLia.TunnelRush
{
	public class LevelButton : MonoBehaviour
	{
		private int levelIdx;

		public int LevelIndex {get {return levelIdx;}}

		public void SetLevelIndex(int index, Color buttonCol)
		{
			this.levelIdx = index;

			Text levelTxt = GetComponentInChildren<Text>();
			levelTxt.text = index.ToString();

			bool unlocked = levelIdx <= GameManager.HighestLevel;

			// Holding left Shift in the editor, or touching with exactly three fingers, unlocks
			// the button while the page is being filled.
			if ((Application.isEditor && Input.GetKey(KeyCode.LeftShift)) || Input.touchCount == 3)
			{
				unlocked = true;
			}

			GetComponent<Button>().interactable = unlocked;
			GetComponent<Image>().color = buttonCol;
			levelTxt.color = new Color(1.0f, 1.0f, 1.0f, unlocked ? 1.0f : 0.5f);

			transform.FindChild("Lock").gameObject.SetActive(!unlocked);
		}

		void Start()
		{
			GetComponent<Button>().onClick.AddListener(OnClicked);
		}

		void OnClicked()
		{
			GameManager.CurrentLevel = levelIdx;
			GameManager.Instance.OnStartGamePressed();
		}	
	}
}
