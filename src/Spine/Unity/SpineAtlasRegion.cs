/*
 * An empty PropertyAttribute that only marks a field, so any behaviour comes from code that checks
 * for this type.
 */
using UnityEngine;

namespace Spine.Unity {
	public class SpineAtlasRegion : PropertyAttribute {
	}
}
