/*
 * Holds one lazily created instance that owns a LocalStorage; the first Instance read creates it,
 * and later reads return that same object.
 */
using Facebook.Unity;

public class GlobalStorageController
{
    private static GlobalStorageController _instance;

    public static GlobalStorageController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GlobalStorageController();
            }

            return _instance;
        }
    }

    public LocalStorage LocalStorage { get; private set; }

    public GlobalStorageController()
    {
        LocalStorage = new LocalStorage();
    }
}
