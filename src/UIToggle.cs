/*
 * Shows an on/off mark and reports presses as the index set by Init. OnPressed does not flip the
 * mark, which changes only through SetState.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIToggle : MonoBehaviour {
   [SerializeField] private GameObject _toggle;

   private Image _toggleIcon;

   private int _index;

   public event ToggleEvent EventToggled;
   public delegate void ToggleEvent(int index);

   //---------------
   // Init
   //---------------
   public void Init(bool toggledOn, int index) {
      _index = index;
      SetState(toggledOn);

      // The Image is fetched after SetState, and SetColor needs it, so Init must run before any
      // colour change.
      _toggleIcon = _toggle.GetComponent<Image>();
   }

   //---------------
   // Visual States
   //---------------
   public void SetColor(Color color) {
      _toggleIcon.color = color;
   }

   public void SetState(bool toggledOn) {
      _toggle.SetActive(toggledOn);
   }

   //---------------
   // Interactions
   //---------------
   public void OnPressed() {
      if (EventToggled != null) { EventToggled(_index); }
   }
}
