/*
 * Holds the four constellation conversation keys in an order set by Shuffle during Awake, hands
 * them out two at a time through GetKeys, and maps each key to its spoken intro line.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConstellationConversation : MonoBehaviour {

	List<ConversationKey> _constellationConvos;
	Dictionary<ConversationKey, string> _introLookup;

	void Awake() {
		_constellationConvos = new List<ConversationKey>();
		_constellationConvos.Add(ConversationKey.ConstelAvery);
		_constellationConvos.Add(ConversationKey.ConstelRalphie);
		_constellationConvos.Add(ConversationKey.ConstelWorm);
		_constellationConvos.Add(ConversationKey.ConstelZowie);
		_constellationConvos.Shuffle();

		_introLookup = new Dictionary<ConversationKey, string>();
		_introLookup.Add(ConversationKey.ConstelAvery, "Obviously there's Avery the Queen of Steel");
		_introLookup.Add(ConversationKey.ConstelRalphie, "You've got Ralphie, The Argonaut");
		_introLookup.Add(ConversationKey.ConstelWorm, "There's the... Worm...?");
		_introLookup.Add(ConversationKey.ConstelZowie, "Direct your eyes to Zowie, The Acrobat");

	}

	/// <summary>
	/// Returns the two front keys and removes them from the list. With four keys, two calls succeed
	/// and the third returns null, so callers must handle null.
	/// </summary>
	public ConversationKey[] GetKeys() {
		if(_constellationConvos.Count < 2) { return null; }

		ConversationKey[] keys = new ConversationKey[] { _constellationConvos[0], _constellationConvos[1] };
		_constellationConvos.RemoveRange(0,2);
		return keys;
	}

	/// <summary>
	/// A key with no intro gives an empty string instead of a KeyNotFoundException.
	/// </summary>
	public string GetIntro(ConversationKey key) {
		if(!_introLookup.ContainsKey(key)) { return string.Empty; }
		return _introLookup[key];
	}
}
