// Stand-in for LostPolygon SwiftShadows' ShadowManager (outside plugin): the game only clears
// it when a battle is released.
namespace LostPolygon.SwiftShadows
{
	public class ShadowManager
	{
		static ShadowManager m_instance;
		public static ShadowManager Instance
		{
			get
			{
				if (m_instance == null)
					m_instance = new ShadowManager();
				return m_instance;
			}
		}

		// plain: shadows are rendering only, nothing is kept to clear
		public void Clear()
		{
		}
	}
}
