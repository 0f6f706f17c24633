/*
 * Keeps a pooled UI list in step with the journal's story photos. It adds a UI element for any
 * missing photo, then refreshes every listed photo's image and caption.
 */
using System.Collections.Generic;

public class UIStoryPhotosContainer : UIContainerWithPool<UIStoryPhoto, StoryPhoto>
{
    protected override string GetKey(StoryPhoto origin)
	{
		return origin.Id;
	}

    public void UpdateContainer()
    {
        IEnumerable<StoryPhoto> allStoryPhotos = GameController.Instance.Journal.GetAllStoryPhotos();

        foreach (StoryPhoto storyPhoto in allStoryPhotos)
        {
            if (!Contains(storyPhoto))
            {
                Add(storyPhoto);
            }

            GetByOrigin(storyPhoto).UpdateImage();
        }
    }
}
