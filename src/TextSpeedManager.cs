/*
 * Keeps the dialogue text speed in step with a slider and also declares CharInfo, a position
 * paired with a second-line flag. Init loads the saved speed. The slider handler and the step
 * methods only change _currentSpeed, while ApplyTextSpeed pushes it to the dialogue animator and
 * saves it.
 */
using UnityEngine;
using UnityEngine.UI;

public struct CharInfo {
   public Vector3 position;
   public bool secondLine;

   public CharInfo(Vector3 pos, bool second) {
      position = pos;
      secondLine = second;
   }
}

public class TextSpeedManager : MonoBehaviour {
   [SerializeField] private Slider _slider;

   public static readonly float DEFAULT_SPEED = 0.5f;

   private float _currentSpeed = 0f;
   private bool _inputAllowed = false;

   public event TextSpeedEvent EventTextSpeedModified;
   public delegate void TextSpeedEvent();

   //---------------
   // Init
   //---------------
   public void Init() {
      _currentSpeed = SaveData.GetTextSpeed();
      ApplyTextSpeed();

      // Setting the slider raises its onValueChanged, which the handler ignores unless input is
      // allowed.
      _slider.value = _currentSpeed;
   }

   public void ToggleInputAllowed(bool allowed) {
      _slider.interactable = allowed;
      _inputAllowed = allowed;
   }

   //---------------
   // Mouse Controls
   //---------------
   public void Increment() {
      // Steps by 0.1 and stops once the speed reaches 1. The new value reaches the dialogue only
      // when ApplyTextSpeed runs.
      if (_currentSpeed >= 1f) { return; }

      _currentSpeed += 0.1f;
      _slider.value = _currentSpeed;
   }

   public void Decrement() {
      if (_currentSpeed <= 0f) { return; }

      _currentSpeed -= 0.1f;
      _slider.value = _currentSpeed;
   }

   //---------------
   // State Changes
   //---------------
   public void ApplyTextSpeed() {
      GameObject.FindObjectOfType<AnimateDialogue>().UpdateLetterDelay(_currentSpeed);
      SaveData.SetTextSpeed(_currentSpeed);
   }

   public void ResetToDefaults() {
      _currentSpeed = DEFAULT_SPEED;
      ApplyTextSpeed();

      _slider.value = _currentSpeed;
   }

   //---------------
   // Listeners
   //---------------
   private void HandleSliderValueChanged(float value) {
      // Ignores slider changes while input is off, such as those made by Init or ResetToDefaults.
      // Otherwise it notifies listeners and stores the value without applying it.
      if (!_inputAllowed) { return; }

      if (EventTextSpeedModified != null) { EventTextSpeedModified(); }
      _currentSpeed = value;
   }

   //---------------
   // Registration
   //---------------
   private void OnEnable() {
      _slider.onValueChanged.AddListener(HandleSliderValueChanged);
   }

   private void OnDisable() {
      _slider.onValueChanged.RemoveListener(HandleSliderValueChanged);
   }
}
