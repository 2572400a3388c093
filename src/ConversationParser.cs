/*
 * Loads an XML dialogue resource from Dialogue/ and turns each node into the deer's line plus the
 * player's reply options, keyed by node title. Text before a node body's first '[' is the deer
 * line. Each later line holding '|' becomes one PlayerDialogueVO, after the $anger…$$, $con…$end
 * and $if…$done markup and the leading {…} tags are peeled off into its fields. Nodes whose body
 * has no '[' are skipped entirely.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using System.Xml;

/// <summary>
/// Both dictionaries are filled together, so they hold the same title keys. A repeated title throws
/// from Dictionary.Add.
/// </summary>
public class ConversationSet {
	public Dictionary<string, List<PlayerDialogueVO>> PlayerDialogue;
	public Dictionary<string, DeerDialogueVO> DeerDialogue;
}

public class ConversationParser : MonoBehaviour {

	public ConversationSet ParseDialogue(string sectionTitle) {
		// Resources.Load returns null when no asset exists at that path under a Resources folder.
		TextAsset file = (TextAsset)Resources.Load("Dialogue/"+sectionTitle);
		if(file == null ) {
			Debug.LogWarning("No conversation of the name: "+sectionTitle+" exists in resources. Returning null.");
			return null;
		}

		Dictionary<string, List<PlayerDialogueVO>> playerLookup = new Dictionary<string, List<PlayerDialogueVO>>();
		Dictionary<string, DeerDialogueVO> deerLookup = new Dictionary<string, DeerDialogueVO>();

		XmlDocument xmlDoc    = new XmlDocument();
		// With no resolver, loading does not fetch external DTDs or entities.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(file.text);
		XmlNodeList nodeList = xmlDoc.SelectNodes("nodes/node");
		foreach (XmlNode node in nodeList) {
            
			List<PlayerDialogueVO> dialogueFrameOptions = new List<PlayerDialogueVO>();
			DeerDialogueVO deerFrame = new DeerDialogueVO();
			 
			string txt = node.SelectSingleNode("body").InnerText;
            
			string deerText = "null";
			string line = "null";

			if(txt.Contains("[")) {
				// Example: body "Hi\n\n[[Yes|Next]]" gives deer text "Hi\n\n", which becomes "Hi",
				// and option text "[Yes|Next]]".
				deerText = txt.Substring(0, txt.IndexOf('['));
				if(deerText.Contains("\n\n")) {
					deerText = deerText.Replace("\n\n", string.Empty);
				}
				line = txt.Substring(txt.IndexOf('[') + 1);
				if(line.Contains("\n\n")) {
					line = line.Replace("\n\n", string.Empty);
				}

				
				// Each line is one alternative reply. Lines without '|' are dropped.
				string[] newLines = line.Split('\n');
				foreach(string alternateDialogue in newLines) {
					// Trim strips any run of brackets from both ends, so "[Yes|Next]]" becomes
					// "Yes|Next".
					string tmp = alternateDialogue.Trim('[', ']');
					if(tmp.Contains("|")) {
						PlayerDialogueVO vo = new PlayerDialogueVO();

						if(tmp.Contains("$anger")) {
							bool isAngerCondition = true;
							// The length adds 2 so the span includes "$$". Example: "$anger more
							// 3$$" becomes "more3" once spaces are removed, then "3", so Anger is
							// 3. Without "less" or "more", the value still goes to Anger.
							string angerCondition = tmp.Substring(tmp.IndexOf("$anger"), tmp.IndexOf("$$") - tmp.IndexOf("$anger") + 2);
							angerCondition = angerCondition.Replace("$anger", string.Empty);
							angerCondition = angerCondition.Replace("$$", string.Empty);
							angerCondition = angerCondition.Replace(" ", string.Empty);
							if(angerCondition.Contains("less")) {
								isAngerCondition = false;
								angerCondition = angerCondition.Replace("less", string.Empty);
							} else if(angerCondition.Contains("more")) {
								isAngerCondition = true;
								angerCondition = angerCondition.Replace("more", string.Empty);
							}

							if(isAngerCondition) {
								Debug.Log("anger: "+angerCondition);
								vo.Anger = angerCondition.ParseIntCultureInvariant();
							} else {
								vo.AngerLess = angerCondition.ParseIntCultureInvariant();
							}
							// Removes up to but not including "$$". The Replace calls that follow
							// drop every "$$" and "]]" left in the line.
							tmp = tmp.Remove(tmp.IndexOf("$anger"), tmp.IndexOf("$$") - tmp.IndexOf("$anger"));
							tmp = tmp.Replace("$$", string.Empty);
							tmp = tmp.Replace("]]", string.Empty);
						}

						if(tmp.Contains("$con")) {
							// The span ends after the 4-character "$end".
							string conditionalSettings = tmp.Substring(tmp.IndexOf("$con"), tmp.IndexOf("$end") - tmp.IndexOf("$con") + 4);

							vo.SetCondition = new Conditional();
							// Skipping 5 characters assumes exactly "$con " with one space.
							// Example: "$con met:yes$end" gives Key "met" and Value "yes".
							vo.SetCondition.Key = conditionalSettings.Substring(5, conditionalSettings.IndexOf(':') - 5);
							vo.SetCondition.Value = conditionalSettings.Substring(
							                            conditionalSettings.IndexOf(':')+1,
							                            conditionalSettings.IndexOf("$end") - conditionalSettings.IndexOf(':') - 1
							                        );

							tmp = tmp.Remove(tmp.IndexOf("$con"), tmp.IndexOf("$end") - tmp.IndexOf("$con"));
							tmp = tmp.Replace("$end", string.Empty);
							tmp = tmp.Replace("]]", string.Empty);
						}

						if(tmp.Contains("$if")) {
							// The span ends after the 5-character "$done". Gates are
							// comma-separated key:value pairs, so "$if a:1,b:2$done" gives two
							// Conditionals.
							string conditionalGates = tmp.Substring(tmp.IndexOf("$if"), tmp.IndexOf("$done") - tmp.IndexOf("$if")+5);
							conditionalGates = conditionalGates.Replace("$if ", string.Empty);
							conditionalGates = conditionalGates.Replace("$done", string.Empty);
							string[] gates = conditionalGates.Split(',');

							vo.Conditionals = new Conditional[gates.Length];
							for(int i=0; i<gates.Length; i++) {
								vo.Conditionals[i].Key = gates[i].Substring(0, gates[i].IndexOf(':'));
								vo.Conditionals[i].Value = gates[i].Substring(gates[i].IndexOf(':')+1);
							}

							tmp = tmp.Remove(tmp.IndexOf("$if"), tmp.IndexOf("$done") - tmp.IndexOf("$if"));
							tmp = tmp.Replace("$done", string.Empty);
							tmp = tmp.Replace("]]", string.Empty);
						}
						// Text before the first '|' is shown to the player. The rest is the link
						// target, trimmed further down.
						string optionText = tmp.Substring(0, tmp.IndexOf("|"));
						string link = tmp.Substring(tmp.IndexOf("|")+1);

						// Each tag check cuts through the first '}' in the text. Tags therefore
						// need to sit at the front in the order tested here, or a later tag's '}'
						// is misread.
						if(optionText.Contains("{start,")) {
							vo.ConversationLink = ExtractConversationKey(optionText);
							optionText = optionText.Substring(optionText.IndexOf('}')+1);
						}

						if(optionText.Contains("{timeOfDay}")) {
							vo.AdvanceTime = true;
							optionText = optionText.Substring(optionText.IndexOf('}')+1);
						}

						if(optionText.Contains("{ignoreLayout}")) {
							vo.IgnoreLayout = true;
							optionText = optionText.Substring(optionText.IndexOf('}')+1);
						}

						if(optionText.Contains("{anger")) {
							string angerText = optionText;
							// Skips "{anger" plus one separator character. Example: "{anger:2}Hi"
							// gives AngerSet 2 and leaves "Hi".
							angerText = angerText.Substring(7, angerText.IndexOf("}")-7);
							vo.AngerSet = angerText.ParseIntCultureInvariant();
							optionText = optionText.Substring(optionText.IndexOf("}")+1);
						}
                        
						vo.Text = optionText;
						vo.Link = link.Trim();
                        
						dialogueFrameOptions.Add(vo);
					}
    
				}
                
				deerFrame.Text = deerText;
				// Tags are comma-separated and trimmed, so "a, b" gives "a" and "b".
				string tags = node.SelectSingleNode("tags").InnerText.Trim();
				string[] varTags = tags.Split(',');
				for(int i=0; i<varTags.Length; i++) {
					varTags[i] = varTags[i].Trim();
				}
				deerFrame.Tags = varTags;
				string title = node.SelectSingleNode("title").InnerText.Trim();
				deerLookup.Add(title, deerFrame);

				playerLookup.Add(title, dialogueFrameOptions);
			}
		}

		return new ConversationSet(){
			PlayerDialogue = playerLookup,
			DeerDialogue = deerLookup
		};
	}

	/// <summary>
	/// Runs two case-specific replacements, capitalised first and then lowercase.
	/// </summary>
	string ReplaceSwears(string body) {
		body = ReplaceSwear(body, "Shit", "Crap");
		body = ReplaceSwear(body, "shit", "crap");
		return body;
	}
	string ReplaceSwear(string body, string swear, string replacement) {
        if (body.Contains(swear)) {
            return body.Replace(swear, replacement);
		}
		return body;
	}

	ConversationKey ExtractConversationKey (string text) {
		// Takes the text between the first ',' and the first '}', so "{start,Foo}" gives "Foo".
		// Enum.Parse throws if that name is not a ConversationKey.
		string keyText = text.Substring(text.IndexOf(',')+1, text.IndexOf('}')-text.IndexOf(',')-1);
		return (ConversationKey)Enum.Parse(typeof(ConversationKey), keyText);
	}
}
