/*
 * Base for location tasks that collects the location parts a subclass will process. Parts are
 * added one at a time, or the whole list is swapped.
 */
using System.Collections.Generic;

public abstract class BaseLocationBundleAssetTask : BaseBundleAssetTask
{
    protected List<LocationAssetPart.LocationPart> _locationAssets = new List<LocationAssetPart.LocationPart>();

    public BaseLocationBundleAssetTask(string bundleName) : base(bundleName)
    {
    }

    public void AddLocationAsset(LocationAssetPart.LocationPart locationAsset)
    {
        _locationAssets.Add(locationAsset);
    }

    public void AddLocationAssets(List<LocationAssetPart.LocationPart> locationAssets)
    {
        // Keeps the caller's list itself rather than a copy, so later adds and the caller's own
        // edits share it.
        _locationAssets = locationAssets;
    }
}
