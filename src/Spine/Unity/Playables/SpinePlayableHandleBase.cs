/*
 * Delegate type for handlers that receive a single Spine event.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Spine.Unity.Playables {
	public delegate void SpineEventDelegate (Event e);
}
