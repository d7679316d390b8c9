// Stand-in for DOTween (Demigiant, namespace DG.Tweening): Tween with Pause and Complete.
using System;

namespace DG.Tweening
{
	public class Tween
	{
		public bool isPlaying = true;
		public bool isComplete;
		// Sets the tweened value for an elapsed fraction 0..1.
		public Action<float> setter;
		public Action onComplete;

		public void Pause()
		{
			isPlaying = false;
		}

		// Jumps to the end value and finishes.
		public void Complete()
		{
			if (isComplete) return;
			if (setter != null) setter(1f);
			isComplete = true;
			isPlaying = false;
			if (onComplete != null) onComplete();
		}
	}
}
