/*
 * Holds one answer character with hint and reveal flags; punctuation counts as inactive, the zero
 * character as empty.
 */
using System.Linq;

public class AnswerCharItem {
	public char value;
	public bool hinted;
	public bool revealed;

	//--------------------------------------------------------------
	// Detect

	public bool IsInactive() {
		return LevelInfo.PUNCTUATION_SET.Contains(value.ToString());
	}
	public bool IsEmpty() {
		return value == 0 || string.IsNullOrEmpty(value.ToString());
	}
}
