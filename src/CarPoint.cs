/*
 * Marks a road point where cars pick a direction. Start gives it a solid box collider on the
 * TurnPoint layer. GetTurn chooses one of its two exits, and vectorFromDir turns an exit into a
 * local axis vector. In the editor, gizmos draw both exits and the point's area.
 */
using UnityEngine;

public class CarPoint : MonoBehaviour
{
    public enum Direction {
        None,
        North,
        East,
        South,
        West
    }

    public Direction dir1, dir2;
    public float pitch;

    // Start is called before the first frame update
    void Start()
    {
        BoxCollider cl = gameObject.AddComponent<BoxCollider>();
        this.gameObject.isStatic = true;
        // The collider is 8 wide and deep but 128 tall, so it covers a tall span above and below
        // the point.
        cl.size = new Vector3(8,128,8);
        gameObject.layer = LayerMask.NameToLayer("TurnPoint");
        cl.isTrigger = false;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public Direction GetTurn(){
        //50% chance for branching roads
        Direction d = (RXRandom.Bool() ? dir1 : dir2);

        // An unset exit falls back to dir1, so a point with only dir1 set always returns dir1;
        // with both unset the result is None.
        if(d == Direction.None) d = dir1;

        return d;
    }

    /// <summary>
    /// North, East, South and West map to +z, +x, -z and -x; None gives the zero vector.
    /// </summary>
    public Vector3 vectorFromDir(Direction d) {
        Vector3 res = Vector3.zero;
        switch (d) {
            case Direction.North:
                res = Vector3.forward;
                break;
            case Direction.South:
                res = Vector3.back;
                break;
            case Direction.East:
                res = Vector3.right;
                break;
            case Direction.West:
                res = Vector3.left;
                break;
        }
        return res;
    }

    void OnDrawGizmos() {
        Vector3 to = transform.position;
        to.y++;

        Gizmos.color = Color.red;
        // The rays are rotated into world space with the point, so the red 4-unit ray shows dir1
        // and the blue one dir2 as placed in the scene.
        Vector3 rd = transform.TransformDirection(vectorFromDir(dir1));
        rd *= 4f;
        Gizmos.DrawRay(to, rd);

        Gizmos.color = Color.blue;
        rd = transform.TransformDirection(vectorFromDir(dir2));
        rd *= 4f;
        Gizmos.DrawRay(to, rd);
        
        Gizmos.color = new Color(1,0,1, 0.25f);

        Gizmos.DrawCube(to, new Vector3(8,8,8));
    }
}
