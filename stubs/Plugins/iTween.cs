// Stand-in for iTween: linear moves and turns over frames, then the "oncomplete" message.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	bool rotate;
	Vector3 target;
	Quaternion fromRot;
	Vector3 fromPos;
	float time, elapsed;
	string oncomplete;

	public static Hashtable Hash(params object[] args) {
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) {
		Launch(target, false, (Vector3)args["position"], args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f, args["oncomplete"] as string);
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) {
		Launch(target, false, position, time, null);
	}

	public static void RotateTo(GameObject target, Vector3 rotation, float time) {
		Launch(target, true, rotation, time, null);
	}

	static void Launch(GameObject go, bool rotate, Vector3 target, float time, string oncomplete) {
		// A new tween of the same kind replaces a running one, as iTween does.
		foreach (iTween old in go.GetComponents<iTween>())
			if (old.rotate == rotate) Destroy(old);
		iTween t = go.AddComponent<iTween>();
		t.rotate = rotate;
		t.target = target;
		t.time = time;
		t.oncomplete = oncomplete;
		t.fromPos = go.transform.position;
		t.fromRot = go.transform.rotation;
	}

	void Update() {
		elapsed += Time.deltaTime;
		// Progress is linear here, and easing, delay and any other Hash keys are ignored. iTween
		// itself eases by default (easeOutExpo) and reads those keys.
		float t = time > 0 ? Mathf.Clamp01(elapsed / time) : 1f;
		if (rotate)
			transform.rotation = t < 1 ? Quaternion.Slerp(fromRot, Quaternion.Euler(target), t) : Quaternion.Euler(target);
		else
			transform.position = t < 1 ? Vector3.Lerp(fromPos, target, t) : target;
		if (t < 1)
			return;
		if (oncomplete != null)
			gameObject.SendMessage(oncomplete);
		Destroy(this);
	}
}
