/*
 * Moves a character along its waypoint path after reshaping each leg into a spiral that closes in
 * on the leg's far point. MakePathSmooth reads a snapshot of the original points, inserts spiral
 * points into the live Path after each leg's start, and prunes far leading points; MoveMethod then
 * steps toward Path[0] each frame and drops it once close.
 */
using System.Collections.Generic;
using UnityEngine;

public class BirdMovementController : MovementController
{
    [Header("X = stretchX * angle * Mathf.Cos(angle) / Mathf.PI + offsetX")]
    [Header("Z = stretchZ * angle * Mathf.Sin(angle) / Mathf.PI + offsetZ")]
    [Header("angle += deltaAngle")]
    public float deltaAngle = 0.2f;

    public float stretchX = 10f;
    public float stretchZ = 10f;

    
    public int smoothCount = 40;

    public override void MakePathSmooth()
    {
        if (Path.Count < 2) return;
        var oldPath = new List<IWaypoint>(Path);
        
        for(int i=0,cnt= oldPath.Count-1; i<cnt;i++)
        {
            IWaypoint wp = oldPath[i];
            IWaypoint wp2 = oldPath[i + 1];
            
            // The start angle grows with leg length and one point is made per deltaAngle, so a leg
            // gets about π × length points: with deltaAngle 0.2 and length 5 it starts at π and
            // makes 16 points, whose radius shrinks from stretchX/stretchZ toward zero.
            float curAngle = deltaAngle * Mathf.PI * Vector3.Distance(wp.position,wp2.position);

            float x = wp.position.x;
            float y = wp2.position.y;
            float z = wp.position.z;

            // If an earlier prune removed wp, IndexOf returns -1 and this leg's points go in at
            // the front of Path; j advances per insert, so points keep the order they are made in.
            int j=Path.IndexOf(wp);
            while (curAngle > 0)
            {
                x = stretchX * curAngle * Mathf.Cos(curAngle) / Mathf.PI + wp2.position.x;
                z = stretchZ * curAngle * Mathf.Sin(curAngle) / Mathf.PI + wp2.position.z;
                // Points go in right after the leg's start point, and the last one inserted, closest to the target,
                // ends up first after it.
                Path.Insert(j+1,new Waypoint(new Vector3(x, y, z)));
                curAngle -= deltaAngle;
                j++;
            }
            float maxDist = 50f;
            // Drops leading points more than 50 units from the character, stopping at the first
            // nearer one; l-- keeps the index on the element shifted into the freed slot.
            for (int l = 0; l < Path.Count; l++)
            {
                float tempDist = Vector3.Distance(_transform.position, Path[l].position);
                if (tempDist > maxDist)
                    Path.RemoveAt(l--);
                else
                    break;
            }

        }
   }

    
    protected override void MoveMethod()
    {
        Vector3 thisPosition = _transform.position;

        if (Path.Count > 0)
        {
            var wp = Path[0];
            IsMoving = true;
            Vector3 targetPosition = wp.position;
            Vector3 heading = targetPosition - thisPosition;
            heading.y = 0;
            if (heading != ZERO)
            {
                _newRotation = Quaternion.LookRotation(heading);
                _isRotate = true;
            }

            _transform.position = Vector3.MoveTowards(thisPosition, targetPosition, _currentSpeed * Time.deltaTime);
            // Distance is measured from the position before this frame's step, so a point is
            // usually removed on the frame after it is reached.
            if (Vector3.Distance(thisPosition, targetPosition) < 0.15f)
            {
                Path.RemoveAt(0);
            }
        }
       
    }
}
