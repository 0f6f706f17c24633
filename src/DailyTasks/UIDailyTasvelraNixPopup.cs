/*
 * Event window type that adds no behaviour of its own to UIEventWindow.
 */
namespace DailyTasks
{
	public class UIDailyTasvelraNixPopup : UIEventWindow
	{
		
	}
}
