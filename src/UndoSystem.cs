using System.Collections;

/// <summary>
/// Undo history: each record is an object[] { old, new } pair, newest last.
/// </summary>
public class UndoSystem {
	public static ArrayList _history = new ArrayList();

	// Scratch pixels: lists of ColorChange before and after.
	public static void recordColorChanges(ArrayList oldChanges, ArrayList newChanges){
		_history.Add(new object[]{oldChanges, newChanges});
	}

	// Paint colour before and after.
	public static void recordColorPaintChanges(ColorChange oldChange, ColorChange newChange){
		_history.Add(new object[]{oldChange, newChange});
	}
}
