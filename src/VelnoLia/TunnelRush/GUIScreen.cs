/*
 * Coordinates the GUIItem children of a menu screen. ShowMenu and HideMenu start every item's
 * animation and count completions; the last completion fires the screen's hooks and the caller's
 * callback. InitGUIItems must run first, since both read the cached array. Focus is saved when the
 * screen is hidden going forward and restored after a backward show, while a forward show focuses
 * defaultUIItem.
 */
using VelnoLia.SimpleTween;
using UnityEngine;
using UnityEngine.EventSystems;

namespace VelnoLia.TunnelRush
{
	public class GUIScreen : MonoBehaviour
	{
		[Tooltip("this item (if not null) will be set as the focused ui item when this menu screen opens")]
        public GameObject defaultUIItem;
		
		public GUIScreen screenChrome;
		private GUIItem[] guiItems;
		
		/// <summary>
		/// Items still expected to report back; show and hide share it, so starting one resets the
		/// count for the other.
		/// </summary>
		int activeAnimCount;
		Callback animCompletedCallback;
		
		GameObject selectedItem;
		protected bool isActiveScreen;

		public void InitGUIItems()
		{
			guiItems = GetComponentsInChildren<GUIItem>();
		}

		public virtual void Initialise()
		{
		}
		
		protected virtual void OnAboutToShow(TransitionDirection transition)
		{
		}

		protected virtual void OnShowFinished()
		{
		}
		
		protected virtual void OnAboutToHide(TransitionDirection transition)
		{
		}

		protected virtual void OnHideFinished()
		{
		}

		/// <summary>
		/// A forward show plays each item's in animation; a backward show plays the reverse of each
		/// out animation.
		/// </summary>
		public virtual void ShowMenu(TransitionDirection transition, Callback callback = null)
		{
			isActiveScreen = true;
			OnAboutToShow(transition);
			
			gameObject.SetActive(true);
			
			// Example: 4 items with one marked dontWaitForItem leave 3 pending, because that item
			// passes no callback.
			activeAnimCount = guiItems.Length;
			animCompletedCallback = callback;
			
			if (transition == TransitionDirection.ForwardTransition) {
				selectedItem = defaultUIItem;
			}
			
			if (guiItems.Length > 0) {
				for (int i = 0; i < guiItems.Length; i++) {
					if (transition == TransitionDirection.ForwardTransition) {
						guiItems[i].AnimateForward(ShowCompleted, transition);
					}
					else {
						guiItems[i].AnimateBackward(ShowCompleted, transition);
					}

					if (guiItems[i].dontWaitForItem) {
						activeAnimCount--;
					}
				}
			}
			else {
				// No items means nothing will report, so completion runs at once.
				ShowCompleted();
			}
		}

		public virtual void HideMenu(TransitionDirection transition, Callback callback = null)
		{
			isActiveScreen = false;
			OnAboutToHide(transition);
			
			if (EventSystem.current != null) {
				if (transition == TransitionDirection.ForwardTransition) {
					// Remembered so a later backward show can restore this focus.
					selectedItem = EventSystem.current.currentSelectedGameObject;
				}
				
				// Focus is cleared while the screen animates away.
				EventSystem.current.SetSelectedGameObject(null);
			}

			activeAnimCount = guiItems.Length;
			animCompletedCallback = callback;
			
			if (guiItems.Length > 0) {
				for (int i = 0; i < guiItems.Length; i++) {
					if (transition == TransitionDirection.ForwardTransition) {
						guiItems[i].AnimateBackward(HideCompleted, transition);
					}
					else {
						guiItems[i].AnimateForward(HideCompleted, transition);
					}

					if (guiItems[i].dontWaitForItem) {
						activeAnimCount--;
					}
				}
			}
			else {
				HideCompleted();
			}
		}

		void ShowCompleted()
		{
			activeAnimCount--;
			
			// Reached once every counted item has reported; focus is set only now, after the
			// animations settle.
			if (activeAnimCount <= 0) {
				if (EventSystem.current != null) {
					EventSystem.current.SetSelectedGameObject(selectedItem);
				}
				
				OnShowFinished();
				
				if (animCompletedCallback != null) {
					animCompletedCallback();
				}
			}
		}
		
		void HideCompleted()
		{
			activeAnimCount--;
			
			if (activeAnimCount <= 0) {
				OnHideFinished();
				
				if (animCompletedCallback != null) {
					animCompletedCallback();
				}
				
				// The object is deactivated only after the caller's callback has run.
				gameObject.SetActive(false);
			}
		}
	}
}
