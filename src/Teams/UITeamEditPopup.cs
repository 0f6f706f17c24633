/*
 * Edit popup that behaves exactly like the create popup it derives from.
 */
using UnityEngine;

namespace Teams
{
    public class UITeamEditPopup: UITeamCreatePopup
    {
    }
}
