/*
 * An Image that seems to scroll without end. At start it grows along the scroll axis by its own
 * size. Each frame its position follows the content's position modulo the sprite's size, so the
 * tiled sprite wraps around.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Picker
{
	public class InfiniteImage : Image {

		PickerScrollRect scrollRect;
		RectTransform parent;
		RectTransform self;
		RectTransform content;

		protected override void Start()
		{
			if (Application.isPlaying)
			{
				// The image must be a direct child of the PickerScrollRect.
				parent = transform.parent.GetComponent<RectTransform>();
				scrollRect = parent.GetComponent<PickerScrollRect>();

				self = (RectTransform)transform;
				// The layout value is used as a vector axis index: 0 is x and 1 is y.
				int index = (int)scrollRect.layout;
				var sizeDelta = self.sizeDelta;
				sizeDelta[index] += self.rect.size[index];
				self.sizeDelta = sizeDelta;

				content = scrollRect.content;
			}
		}

		void LateUpdate ()
		{
			if (Application.isPlaying)
			{
				int index = (int)scrollRect.layout;
				var pos = content.anchoredPosition;
				// C#'s % keeps the sign. Content at -250 with a 100-pixel sprite gives -50.
				pos[index] %= sprite.rect.size[index];
				self.anchoredPosition = pos;
			}		
		}
	}
}
