/*
 * Produces a scale factor that swings linearly between startScale and endScale, which callers
 * multiply into draw sizes each frame. Update only moves while IsActive. Each swing in one
 * direction counts as one zoom. With numberZooms zero or more, the helper stops at scale 1 after
 * that many swings; a negative count keeps it swinging until Reset.
 */
namespace FannyGranny
{
	using Microsoft.Xna.Framework;
	public class ZoomHelper
	{
		private float scaleTime = 0.25f;
		private float startScale = 1.0f;
		private float endScale = 1.25f;
		private bool isScaleUp = true;
		private float currentScale = 1.0f;
		private int numberZooms = -1;

		private float currentScaleTime;
		private int currentNumberZooms;

		private bool initIsScaleUp = true;

		private bool isActive;
		public bool IsActive
		{
			get { return isActive; }
			set { isActive = value; }
		}

		public float CurrentScale
		{
			get { return currentScale; }
		}

		public ZoomHelper(float scaleTime, float startScale, float endScale, bool isScaleUp, int numberZooms)
		{
			this.scaleTime = scaleTime;
			this.startScale = startScale;
			this.endScale = endScale;
			this.isScaleUp = isScaleUp;
			this.initIsScaleUp = isScaleUp;
			this.numberZooms = numberZooms;
		}

		public void Reset()
		{
			isScaleUp = initIsScaleUp;
			currentScale = 1.0f;
			currentScaleTime = 0;
			isActive = false;
		}
		
		public void Update(GameTime gameTime)
		{
			if (!isActive)
				return;

			if (numberZooms >= 0){
				if (currentNumberZooms >= numberZooms)
				{
					currentScale = 1.0f;
					isActive = false;
					return;
				}
			}

			float elapsedSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

			// The scale is taken before time advances, so each frame shows the previous time's
			// value: with 0.25 s, 1 and 2, the scale at 0.125 s is 1.5. Lerp is not clamped here,
			// so overshoot is cut back to the endpoint below.
			if (isScaleUp){
				currentScale = MathHelper.Lerp(startScale, endScale, currentScaleTime / scaleTime);
			}else{
				currentScale = MathHelper.Lerp(endScale, startScale, currentScaleTime / scaleTime);
			}

			currentScaleTime += elapsedSeconds;

			if (isScaleUp){
				if (currentScale >= endScale){
					currentScale = endScale;
					isScaleUp = false;
					currentScaleTime = 0;
					currentNumberZooms++;
				}
			}else{
				if (currentScale <= startScale){
					currentScale = startScale;
					isScaleUp = true;
					currentScaleTime = 0;
					currentNumberZooms++;
				}
			}
		}
	}
}
