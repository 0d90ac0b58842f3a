/*
 * Keeps a stack of the GUIScreen objects found among its children, keyed by GameObject name, and
 * chains screen transitions through callbacks. Opening a screen pushes it, then hides the current
 * screen before showing the new one. Going back removes the current screen and reopens the one
 * beneath it. A shared chrome screen is shown before the first screen opens and hidden after the
 * last one closes. The static methods go through the single instance set in Awake, so they depend
 * on that Awake having run.
 */
using UnityEngine;
using System.Collections.Generic;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush
{
	public class MenuControl : MonoBehaviour
	{
		private GUIScreen[] screens;
		private Dictionary<string, GUIScreen> menus = new Dictionary<string, GUIScreen>();
		private GUIScreen currentChrome;
	    private List<GUIScreen> menuStack = new List<GUIScreen>();

		private static MenuControl instance;

		private GUIScreen currentScreen;
		public static GUIScreen CurrentScreen {get {return instance.currentScreen;} set {instance.currentScreen = value;}}

		public static bool IsScreenOpen(string name)
		{
			return instance.currentScreen != null && instance.currentScreen.name == name;
		}

		private GameObject adLoadingScreen;

		void Awake()
		{
			instance = this;

			// The true argument includes inactive children, so screens disabled in the scene are
			// still registered.
			screens = GetComponentsInChildren<GUIScreen>(true);

			adLoadingScreen = transform.FindChild("LoadingScreen").gameObject;
			adLoadingScreen.SetActive(false);
			
			for (int i=0;i<screens.Length;++i)
			{
				AddMenuScreen(screens[i]);
				screens[i].gameObject.SetActive (false);
			}			
		}

		void Start()
		{
			for (int i=0;i<screens.Length;++i)
			{
				screens[i].InitGUIItems();
				screens[i].Initialise();
			}
		}
		
		void AddMenuScreen(GUIScreen screen)
		{
			// Dictionary.Add throws if two screens share a name.
			menus.Add (screen.name,screen);
		}
		
		private void OpenMenuScreen(string name, SimpleTween.Callback callback = null, TransitionDirection transition = TransitionDirection.ForwardTransition)
		{
			if (!menus.ContainsKey(name)){ Debug.LogError("No Menu Found Named "+name); return;}
			
			// Reopening the screen already shown only runs the callback and does not push it
			// again.
			if (currentScreen != null && currentScreen.name == name)
			{
				if (callback != null) { callback();}
				return;
			}
			
			GUIScreen screen = menus[name];

	        // Chrome appears only when the stack is empty and no chrome is showing; the screen
	        // then opens inside the chrome's show callback.
	        if (menuStack.Count == 0 && currentChrome == null && screen.screenChrome != null)
	        {
	            currentChrome = screen.screenChrome;
	            currentChrome.ShowMenu(transition, () =>
	                {
	                    OpenMenuScreen(screen, callback, transition);
	                });
	        }
	        else
	        {
	            OpenMenuScreen(screen, callback, transition);
	        }
		}
		
		private void OpenMenuScreen(GUIScreen screen, SimpleTween.Callback callback = null, TransitionDirection transition = TransitionDirection.ForwardTransition)
		{
	        // Forward pushes the target and Backward removes the current screen, so the top of the
	        // stack stays the screen being shown.
	        if (transition == TransitionDirection.ForwardTransition && screen != null)
	        {
	            menuStack.Add(screen);
	        }
	        else if (transition == TransitionDirection.BackwardTransition)
	        {
	            menuStack.Remove(currentScreen);
	        }

			if (currentScreen == screen)
			{
				if (callback != null) callback();
				return;
			}

			if (currentScreen != null)
			{
				currentScreen.HideMenu(transition, ()=>
				{
					// currentScreen changes only after the hide finishes, so it still names the
					// old screen during its hide transition.
					currentScreen = screen;

					if (screen != null)
					{
						screen.ShowMenu(transition, callback);
					}
					else
						if (callback != null) callback();
				});
			}
			else
			{
				currentScreen = screen;

				if (screen != null)
				{
					screen.ShowMenu(transition, callback);
				}
				else
					if (callback != null) callback();
			}
		}

	    public void GoBack()
	    {
	        PreviousMenu(null);
	    }

	    private void PreviousMenu(SimpleTween.Callback callback)
	    {
	        if (menuStack.Count == 0)
	        {
	            if (callback != null) callback();
	            return;
	        }

	        if (menuStack.Count == 1)
	        {
	            // Closing the last screen opens null: the stack empties, the screen hides, and
	            // then the chrome hides.
	            OpenMenuScreen((GUIScreen)null, ()=>
		        {
		            if (currentChrome != null)
		            {
		                currentChrome.HideMenu(TransitionDirection.BackwardTransition);
		                currentChrome = null;
		            }

		            if (callback != null) callback();
		        }
		        ,TransitionDirection.BackwardTransition);
	        }
	        else
	        {
	            // Reopens the screen below the top; the Backward branch removes the top before the
	            // transition starts.
	            OpenMenuScreen(menuStack[menuStack.Count - 2], callback, TransitionDirection.BackwardTransition);
	        }
	    }

		void HideAll()
		{
			// Turns the stacked screens off directly, with no transitions or callbacks.
			for (int i = 0; i < menuStack.Count; ++i)
			{
				menuStack[i].gameObject.SetActive(false);
			}

			menuStack.Clear();
			currentScreen = null;

			if (currentChrome != null) currentChrome.gameObject.SetActive(false);
			currentChrome = null;
		}

		public static void FadeIn(float duration=0.0f, SimpleTween.Callback callback = null)
		{
		}

		public static void FadeOut(float duration=1.0f, SimpleTween.Callback callback = null)
		{
		}

		public static void RegisterMenu(GUIScreen screen)
		{
			instance.AddMenuScreen(screen);
		}

		public static bool HasMenu(GUIScreen screen)
		{
			return instance.menus.ContainsKey(screen.name);
		}

		public static void OpenMenu(string name, SimpleTween.Callback callback = null)
		{
			Debug.Log("OpenMenu "+name);
			instance.OpenMenuScreen(name, callback);
		}
		
		public static void CloseMenu(SimpleTween.Callback callback = null)
		{
			Debug.Log("Close Menu");
	        instance.PreviousMenu(callback);
		}

		public static void HideAllImmediate()
		{
			Debug.Log("Close All");
			instance.HideAll();
		}

		public static GUIScreen FindScreen(string name)
		{
			if (instance.menus.ContainsKey(name)) return instance.menus[name];
			return null;
		}

		public static void ShowAdLoadingScreen(bool show)
		{
			// Awake starts the overlay hidden, and only this call toggles it.
			instance.adLoadingScreen.SetActive(show);
		}
	}
}
