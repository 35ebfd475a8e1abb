/*
 * An abstract base for attributes that carry two string settings, dataField and startsWith, both
 * empty by default.
 */
using UnityEngine;

namespace Spine.Unity {
	public abstract class SpineAttributeBase : PropertyAttribute {
		public string dataField = string.Empty, startsWith = string.Empty;
		protected SpineAttributeBase () {}
	}
}
