/*
 * Two-choice dialog: Init fills the texts and stores a callback, Appear fades the CanvasGroup in
 * and only then accepts input, and Hide stops input, fades out and destroys the object. While
 * active, left or right input switches between No (0) and Yes (1), and the action button or a
 * button press sends that index to the callback, then deactivates.
 */
using System;
using UnityEngine;
using DG.Tweening;
using TMPro;

public class Popup : MonoBehaviour
{
	[SerializeField]
	TextMeshProUGUI _titleText;
	[SerializeField]
	TextMeshProUGUI _messageText;
	[SerializeField]
	TextMeshProUGUI _noText;
	[SerializeField]
	TextMeshProUGUI _yesText;
	[SerializeField]
	Color _highlightedColor;

	Action<int> _callback;
	CanvasGroup _canvasGroup;
	int _selectedIndex = 0;
	bool _active = false;
	bool _registeredDirection = false;

	InputHandler _inputs;

	/// <summary>
	/// Must run before Appear or Hide, since both use the CanvasGroup cached here; it also finds
	/// the InputHandler that Update reads.
	/// </summary>
	public void Init( string title, string message, Action<int> callback )
	{
		_inputs = FindObjectOfType<InputHandler>();

		_titleText.text = title;
		_messageText.text = message;
		_callback = callback;
		_canvasGroup = GetComponent<CanvasGroup>();
	}

	public void Appear()
	{
		_canvasGroup.DOFade( 1f, 0.3f ).SetEase( Ease.InOutQuad ).OnComplete( () => ToggleActive( true ) );
	}

	public void Hide()
	{
		ToggleActive( false );
		_canvasGroup.DOFade( 0f, 0.3f ).SetEase( Ease.InOutQuad ).OnComplete( () => Destroy( gameObject ) );
	}

	public void NoPressed()
	{
		if ( !_active )
		{
			return;
		}

		_selectedIndex = 0;
		HighlightSelected();

		SelectHighlighted();
	}

	public void YesPressed()
	{
		if ( !_active )
		{
			return;
		}
		
		_selectedIndex = 1;
		HighlightSelected();

		SelectHighlighted();
	}

	void ToggleActive( bool active )
	{
		_active = active;
	}

	void Update ()
	{
		if ( _active )
		{
			if ( AxisInput.NoHorizontalInput )
			{
				_registeredDirection = false;
			}

			// _registeredDirection stops a held stick from switching every frame, and it clears
			// only when the axis returns to neutral; key presses switch without that check.
			if ( _inputs.LeftKey() || _inputs.RightKey() || ( ( AxisInput.Right || AxisInput.Left ) && !_registeredDirection ) )
			{
				_registeredDirection = true;
				_selectedIndex = ( _selectedIndex == 0 ) ? 1 : 0;
				HighlightSelected();
			}

			if ( _inputs.ActionButton() )
			{
				SelectHighlighted();
			}
		}
	}

	void SelectHighlighted()
	{
		if ( _callback != null )
		{
			_callback( _selectedIndex );
		}
		ToggleActive( false );
	}

	void HighlightSelected()
	{
		if ( _selectedIndex == 0 )
		{
			HighlightText( _noText );
			UnhighlightText( _yesText );
		}
		else
		{
			HighlightText( _yesText );
			UnhighlightText( _noText );
		}
	}

	void HighlightText( TextMeshProUGUI text )
	{
		ChangeText( text, 0.9f, _highlightedColor );
	}

	void UnhighlightText( TextMeshProUGUI text )
	{
		ChangeText( text, 0.8f, Color.white );
	}

	void ChangeText( TextMeshProUGUI text, float scale, Color color )
	{
		// Killing running tweens first keeps quick switches from overlapping.
		text.DOKill( false );
		text.transform.DOKill( false );
		text.transform.DOScale( scale, 0.2f ).SetEase( Ease.InOutQuad );
		text.DOColor( color, 0.2f ).SetEase( Ease.InOutQuad );
	}
}
