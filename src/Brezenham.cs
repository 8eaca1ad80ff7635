/*
 * Checks lines across the grid. MakeLineAlt walks the integer cells from one point to another,
 * MakeLine merges the walks taken in both directions into one path, and CanMakeLine checks that
 * path against a range limit, the Level's tile flags and visible actors. A movement check tests
 * traversable and a shooting check tests canShootThrough.
 */
using UnityEngine;

public class Brezenham {
    public static bool CanMakeMoveLine(Vector3 a, Vector3 b, int range, Level level) {
        return CanMakeLine(a, b, range, level, false);
    }

    public static bool CanMakeShootingLine(Vector3 a, Vector3 b, int range, Level level) {
        return CanMakeLine(a, b, range, level, true);
    }

    public static bool CanMakeLine(Vector3 a, Vector3 b, int range, Level level, bool shooting) {
        bool isValid = true;
        Vector2[] points = MakeLine(a, b, true);
        // The points exclude the start, so their count equals the larger axis distance; a range of
        // 0 or less sets no limit.
        if(range > 0) {
            if(points.Length > range) {
                return false;
            }
        }
        for(int i = 0, l = points.Length; i < l; i++) {
            var point = points[i];
            var actor = level.ActorAt(point);
            // The last cell is the target and is never tested, so a line may end on a wall or on
            // an actor.
            if(i < l-1 &&
                    (!level.mapLayer[(int)point.y,(int)point.x].traversable && !shooting ||
                    !level.mapLayer[(int)point.y,(int)point.x].canShootThrough && shooting ||
                    (actor != null && actor.visibility.visible))) {

                isValid = false;
                break;
            }
        }
        return isValid;
    }

   
    /// <summary>
    /// Coordinates are truncated to ints. For (0,0) to (2,1) the walks are (0,0),(1,1),(2,1) and
    /// (2,1),(1,0),(0,0). Their middle cells differ in y, so the larger y of 1 is kept, and either
    /// argument order gives the same cells.
    /// </summary>
    public static Vector2[] MakeLine(Vector3 a, Vector3 b, bool discardFirst) {
        // One more than the distance, so a line from a cell to itself still has room for that cell.
        int maxPoints = (int)Mathf.Ceil(Vector3.Distance(a,b)) + 1;
        int[,] points = new int[maxPoints*2, 2];
        int l = MakeLineAlt((int)a.x, (int)a.y, (int)b.x,(int)b.y, points);

        int[,] points2 = new int[maxPoints*2, 2];
        MakeLineAlt((int)b.x, (int)b.y, (int)a.x,(int)a.y, points2);

        int x, y, x2, y2;
        int l2 = l - 1;
        for(int i = 0; i < l; i++) {
            x = points[i, 0];
            // Both walks have the same length, so l2 indexes the reverse walk's cell at the same
            // step from a.
            x2 = points2[l2, 0];
            y = points[i, 1];
            y2 = points2[l2, 1];
            points[i, 0] = x == x2 ? x : Mathf.Max(x, x2);
            points[i, 1] = y == y2 ? y : Mathf.Max(y, y2);
            l2--;
        }

        int discardAmount = 0;
        if(discardFirst) {
            discardAmount = 1;
            l--;
        }

        var finalPoints = new Vector2[l];
        for(int i = 0; i < l; i++) {
            finalPoints[i] = new Vector2(points[i+discardAmount, 0], points[i+discardAmount, 1]);
        }

        return finalPoints;
    }

    /// <summary>
    /// Writes max(|dx|,|dy|)+1 cells into result, which must have that many rows, and returns that
    /// count. Each step moves along the longer axis, and also along the shorter one whenever the
    /// error d, which starts at half the long span, reaches the long span.
    /// </summary>
    public static int MakeLineAlt(int x, int y, int x2, int y2, int[,] result) {
        int dx = x2-x, dy = y2- y;
        int incx= 0, incy = 0, inc1 = 0, inc2 = 0;

        if(dx < 0) incx = -1;
        else if(dx > 0) incx = 1;
        if(dy < 0) incy = -1;
        else if(dy > 0) incy = 1;
        if(dx < 0) inc1 = -1;
        else if(dx > 0) inc1 = 1;

        //swap dx and dy
        int dx2 = Mathf.Abs(dx);
        int dy2 = Mathf.Abs(dy);
        if(dx2 <= dy2) {
            dx2 = Mathf.Abs(dy);
            dy2 = Mathf.Abs(dx);
            if(dy < 0) inc2 = -1;
            else if(dy > 0)inc2 = 1;
            inc1 = 0;
        }

        int d = dx2 >> 1;

        int k = 0;
        for(int i = 0; i <= dx2; i++) {
            result[k,0] = x;
            result[k++,1] = y;

            d = d+dy2;
            if(d >= dx2) {
                d -= dx2;
                x += incx;
                y += incy;
            }
            else {
                x += inc1;
                y += inc2;
            }
        }

        return k;
    }
}
