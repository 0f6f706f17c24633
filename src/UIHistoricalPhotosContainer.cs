/*
 * Keeps a pooled UI list in step with the journal's historical photos. Each photo that has no UI
 * element yet gets one added, and every listed photo then has its image refreshed.
 */
using System.Collections.Generic;

public class UIHistoricalPhotosContainer : UIContainerWithPool<UIHistoricalPhoto, HistoricalPhoto>
{
    protected override string GetKey(HistoricalPhoto origin)
	{
		return origin.Id;
	}

    public void UpdateContainer()
    {
        IEnumerable<HistoricalPhoto> allHistoricalPhotos = GameController.Instance.Journal.GetAllHistoricalPhotos();

        foreach (HistoricalPhoto historicalPhoto in allHistoricalPhotos)
        {
            if (!Contains(historicalPhoto))
            {
                Add(historicalPhoto);
            }

            // This runs for photos already shown as well as new ones, so their images stay current
            // on each update.
            GetByOrigin(historicalPhoto).UpdateImage();
        }
    }
}
