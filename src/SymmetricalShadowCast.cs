/*
 * Recursive shadowcasting. ComputeVisibility marks the viewer's cell and runs CastLight once per
 * octant transform. CastLight walks outward row by row, cutting the wedge of lit slopes at each
 * opaque or null tile and recursing into the next row for each open gap. Floor tiles are lit only
 * when their centre falls inside the wedge, walls whenever the wedge touches them, and both only
 * within the view radius.
 */
using UnityEngine;

public static class SymmetricalShadowCast {
    /// <summary>
    /// A 2x2 matrix: the map offset is dx = xx*x + xy*y and dy = yx*x + yy*y, where y is the row
    /// depth and x the column within that row.
    /// </summary>
    private class OctantTransform {
        public OctantTransform(int xx, int xy, int yx, int yy) {
            this.xx = xx;
            this.xy = xy;
            this.yx = yx;
            this.yy = yy;
        }

        public int xx { get; private set; }
        public int xy { get; private set; }
        public int yx { get; private set; }
        public int yy { get; private set; }

        public override string ToString() {
            return string.Format("[OctantTransform {0,2:D} {1,2:D} {2,2:D} {3,2:D}]", xx, xy, yx, yy);
        }
    }

    /// <summary>
    /// The eight sign and axis-swap combinations together cover every octant around the viewer.
    /// </summary>
    static OctantTransform[] s_octantTransform = new OctantTransform[] {
                                              new OctantTransform(1, 0, 0, 1),
                                              new OctantTransform(1, 0, 0, -1),
                                              new OctantTransform(-1, 0, 0, 1),
                                              new OctantTransform(-1, 0, 0, -1),
                                              new OctantTransform(0, 1, 1, 0),
                                              new OctantTransform(0, 1, -1, 0),
                                              new OctantTransform(0, -1, 1, 0),
                                              new OctantTransform(0, -1, -1, 0)};
    public static void ComputeVisibility(int posX,
                                         int posY,
                                         int size,
                                         int[,] fovMap,
                                         int fovId,
                                         TileMetaInfo[,] map) {
        fovMap[posY, posX] = fovId;
        // The extra half tile lets tiles at distance size pass the squared test. For size 3 the
        // limit is 12.25, so offset (3,1) at 10 is seen and (3,2) at 13 is not.
        float viewDistance = size + 0.5f;
        for(var i = 0; i < s_octantTransform.Length; i++) {
            CastLight(posX, posY, viewDistance, 1, fovMap, fovId, map, 0.0f, 1.0f, s_octantTransform[i]);
        }
    }

    private static void CastLight(int cx,
                                  int cy,
                                  float viewDistance,
                                  int y,
                                  int[,] fovMap,
                                  int fovId,
                                  TileMetaInfo[,] map,
                                  float start,
                                  float end,
                                  OctantTransform txfrm) {
        // start and end are slopes x/y bounding the still-lit wedge. An empty wedge, or a row past
        // the view distance (no tile in it can be lit), stops this branch.
        if(start >= end || y > viewDistance) {
            return;
        }

        float viewDistanceSqr = viewDistance * viewDistance;
        // The columns of row y that the wedge can reach: for y of 2, start 0 and end 1, that is
        // columns 0 to 2.
        int minX = Mathf.RoundToInt((y - 0.5f) * start);
        int maxX = Mathf.CeilToInt((y + 0.5f) * end - 0.5f);
        for(int x = minX; x <= maxX; x++) {
            int pos_x = cx + (txfrm.xx * x) + (txfrm.xy * y);
            int pos_y = cy + (txfrm.yx * x) + (txfrm.yy * y);
            float distanceToTileSqr = (pos_x - cx) * (pos_x - cx) + (pos_y - cy) * (pos_y - cy);
            if(map[pos_y, pos_x] != null && map[pos_y, pos_x].transparent) {
                // A transparent tile is lit only when its centre column lies between the two
                // slopes.
                if((x >= y * start &&
                        x <= y * end) &&
                        distanceToTileSqr <= viewDistanceSqr) {

                    fovMap[pos_y, pos_x] = fovId;
                }
            }
            else {
                // An opaque or null tile is lit when any part of it overlaps the wedge.
                if((x >= (y - 0.5f) * start &&
                        x - 0.5f <= y * end) &&
                        distanceToTileSqr <= viewDistanceSqr) {

                    fovMap[pos_y, pos_x] = fovId;
                }

                // The next row's wedge ends at this wall's left edge, and this row resumes past
                // its right edge. For walls at x and x+1, the second call gets new_end equal to
                // start and returns at once.
                float new_end = (x - 0.5f) / (y);
                CastLight(cx, cy, viewDistance, y + 1, fovMap, fovId, map, start, new_end, txfrm);
                start = (x + 0.5f) / y;
                if(start >= end) {
                    return;
                }
            }
        }
        // Carries the still-open wedge, possibly narrowed by walls in this row, into the next row.
        CastLight(cx, cy, viewDistance, y + 1, fovMap, fovId, map, start, end, txfrm);
    }
}
