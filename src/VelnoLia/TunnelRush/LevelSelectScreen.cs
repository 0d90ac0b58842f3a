/*
 * Fills a fixed grid of level buttons one page at a time and animates page changes. The buttons
 * are created once in Initialise and reused: SetPage renumbers them and sets their colour and the
 * arrow visibility, and the screen opens on the page holding the current level. A page change
 * fades and slides the grid out, calls SetPage when that tween completes, then slides the grid
 * back in from the other side.
 */
using UnityEngine;
using UnityEngine.UI;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush
{
	public class LevelSelectScreen : GUIScreen
	{
		public LevelButton levelButton;
		public Color[] pageColors;
		public int levelsPerPage = 25;
		public int totalLevels = 100;

		private LevelButton[] buttons;
		private int currentPage;
		/// <summary>
		/// This is the highest page index, not a page count: with 100 levels and 25 per page,
		/// (100-1)/25 gives 3, so the pages are 0 to 3.
		/// </summary>
		private int LastPage {get {return (totalLevels-1) /levelsPerPage;}}

		public override void Initialise() 
		{
			base.Initialise();

			buttons = new LevelButton[levelsPerPage];

			Transform panelXfm = transform.FindChild("Panel/LevelGrid");

			for (int i=0;i<levelsPerPage;++i)
			{
				buttons[i] = Instantiate<LevelButton>(levelButton, panelXfm);
				buttons[i].transform.localScale = Vector3.one;
			}
		}

		protected override void OnAboutToShow(TransitionDirection transition)
		{
			// Level numbers start at 1, so level 26 with 25 per page gives (26-1)/25 = page 1;
			// levels past totalLevels fall on the last page.
			int level = Mathf.Min(GameManager.CurrentLevel, totalLevels);
			int page = (level-1) / levelsPerPage;

			SetPage(page);

			base.OnAboutToShow(transition);
		}

		private void SetPage(int page)
		{
			page = Mathf.Clamp(page, 0, LastPage);
			currentPage = page;

			int start = page*levelsPerPage;
			// Pages beyond the end of the colour array reuse its last colour.
			Color col = pageColors[Mathf.Min(page, pageColors.Length-1)];

			for (int i=0;i<buttons.Length;++i)
			{
				// Button i on page p shows level p*levelsPerPage+i+1, so page 1 starts at 26.
				buttons[i].SetLevelIndex(i+start+1, col);
			}

			transform.FindChild("PrevLevels").gameObject.SetActive(currentPage>0);
			transform.FindChild("NextLevels").gameObject.SetActive(currentPage<LastPage);
		}

		public void GoToPrevPage()
		{
			if (currentPage>0)
			{
				SoundManager.PlaySfx("ButtonPress");

				CanvasGroup panel = transform.FindChild("Panel/LevelGrid").GetComponent<CanvasGroup>();
				RectTransform panelXfm = panel.GetComponent<RectTransform>();
				// Keeps the grid's vertical position, so the tweens move it only horizontally, by
				// up to 50 units.
				Vector2 offset = panelXfm.anchoredPosition.y * Vector2.up;

				//moves off the screen
				SimpleTweener.AddTween<float>(()=>{ return 1.0f; }, (float x)=>
				{
					panel.alpha = x;
					panelXfm.anchoredPosition = (1.0f-x) * 50f * Vector2.right + offset;
				},0.0f, duration:0.2f).OnCompleted(()=>
				{
					// SetPage runs only after the fade-out finishes, so the grid is renumbered
					// while it is invisible.
					SetPage(currentPage-1);

					//moves back onto the screen from the left
					SimpleTweener.AddTween<float>(()=>{ return 0.0f; }, (float x)=>
					{
						panel.alpha = x;
						panelXfm.anchoredPosition = (1.0f-x) * 50f * Vector2.left + offset;
					},1.0f, duration:0.2f);
				});
			}
		}

		public void GoToNextPage()
		{
			if (currentPage<LastPage)
			{
				SoundManager.PlaySfx("ButtonPress");

				CanvasGroup panel = transform.FindChild("Panel/LevelGrid").GetComponent<CanvasGroup>();
				RectTransform panelXfm = panel.GetComponent<RectTransform>();
				Vector2 offset = panelXfm.anchoredPosition.y * Vector2.up;

				//moves off the screen
				SimpleTweener.AddTween<float>(()=>{ return 1.0f; }, (float x)=>
				{
					panel.alpha = x;
					panelXfm.anchoredPosition = (1.0f-x) * 50f * Vector2.left + offset;
				},0.0f, duration:0.2f).OnCompleted(()=>
				{
					SetPage(currentPage+1);
					//moves back onto the screen from the right
					SimpleTweener.AddTween<float>(()=>{ return 0.0f; }, (float x)=>
					{
						panel.alpha = x;
						panelXfm.anchoredPosition = (1.0f-x) * 50f * Vector2.right + offset;
					},1.0f, duration:0.2f);
				});
			}
		}

		public void GoBack()
		{
			SoundManager.PlaySfx("ButtonPress");
			MenuControl.CloseMenu();
		}
	}
}
