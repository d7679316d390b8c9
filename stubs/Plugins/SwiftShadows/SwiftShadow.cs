// Stand-in for Swift Shadows (LostPolygon): SwiftShadow, a blob shadow (plain: only its registration is kept).
using UnityEngine;

namespace LostPolygon.SwiftShadows
{
	public class SwiftShadow : MonoBehaviour
	{
		public bool IsRegistered { get; private set; }

		void OnEnable()
		{
			IsRegistered = true;
		}

		void OnDisable()
		{
			IsRegistered = false;
		}

		public void UnregisterShadow()
		{
			IsRegistered = false;
		}
	}
}
