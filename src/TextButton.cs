/*
 * Raises EventButtonSelected with the index given by Init, either when the object is clicked
 * through Unity's OnMouseDown or when Pressed is called directly.
 */
using UnityEngine;
using DG.Tweening;

public class TextButton : MonoBehaviour {
   private const float DEFAULT_SIZE = 1f;
   private const float SELECTED_SIZE = 1.1f;

   private int _index;

   public event TextButtonEvent EventButtonSelected;
   public delegate void TextButtonEvent(int index);

   //
   // Init
   //
   public void Init(int index) {
      _index = index;
   }

   //
   // Interactions
   //
   private void OnMouseDown() {
      Pressed();
   }

   public void Pressed() {
      if (EventButtonSelected != null) { EventButtonSelected(_index); }
   }
}
