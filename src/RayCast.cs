/*
 * Computes a field of view by tracing Bresenham rays from the viewer to each cell of a square
 * border and marking the lit cells in fovMap with fovId. It then marks opaque, non-traversable
 * tiles that touch a lit transparent cell. Cells holding any other value count as unseen, so older
 * marks need no clearing.
 */
using UnityEngine;

public static class RayCast {
    public static void ComputeVisibility(
                                    int posX,
                                    int posY,
                                    int size,
                                    int[,] fovMap,
                                    int fovId,
                                    TileMetaInfo[,] map) {

        int amountOfPointsPerLine;
        int[,] points = FOV.SquareBorder(posX, posY, size);

        // Holds size+1 cells, the length of a ray whose longer axis spans size.
        int[,] result = new int[size+1, 2];

        int maxY = fovMap.GetLength(0)-1;
        int maxX = fovMap.GetLength(1)-1;

        int rayY, rayX;
        for(int i = 0, l = points.GetLength(0); i < l; i++) {
            amountOfPointsPerLine = Brezenham.MakeLineAlt(
                                             posX,
                                             posY,
                                             points[i, 0],
                                             points[i ,1],
                                             result);
            for(int j = 0; j < amountOfPointsPerLine; j++) {
                rayY = result[j, 1];
                rayX = result[j, 0];

                // A ray ends at the map edge or at a null tile, and that tile is left unmarked.
                if(rayX < 0 || rayX > maxX ||
                        rayY < 0 || rayY > maxY ||
                        map[rayY, rayX] == null) {
                    break;
                }

                fovMap[rayY, rayX] = fovId;
                // The blocking tile is marked before the ray stops, so walls show. The viewer's
                // own cell (j of 0) never stops the ray.
                if(j > 0 && !map[rayY, rayX].transparent) {
                    break;
                }
            }
        }

        // Rays can skip wall cells beside lit floor, so this pass marks any opaque,
        // non-traversable tile that borders a lit transparent tile. It must run after the rays.
        // Since only transparent neighbours count, walls marked here never spread to other walls.
        int mapHeight = map.GetLength(0);
        int mapWidth = map.GetLength(1);

        for(int y = -size; y <= size; y++) {
            for(int x = -size; x <= size; x++) {
                int mapX = x + posX;
                int mapY = y + posY;
                if(mapX < 0 || mapX >= mapWidth ||
                        mapY < 0 || mapY >= mapHeight ||
                        fovMap[mapY, mapX] == fovId ||
                        map[mapY, mapX] == null ||
                        map[mapY, mapX].transparent ||
                        map[mapY, mapX].traversable) {
                    continue;
                }

                bool valid = false;
                for(int y2 = -1; y2 < 2; y2++) {
                    for(int x2 = -1; x2 < 2; x2++) {
                        if(y2 == 0 && x2 == 0) {
                            continue;
                        }
                        int checkX = mapX + y2;
                        int checkY = mapY + x2;
                        if(checkX >= 0 && checkX < mapWidth &&
                                checkY >= 0 && checkY < mapHeight &&
                                fovMap[checkY, checkX] == fovId && map[checkY, checkX].transparent) {
                            valid = true;
                            break;
                        }
                    }
                    if(valid) {
                        break;
                    }
                }
                if(valid) {
                    fovMap[mapY, mapX] = fovId;
                }

            }
        }
    }
}
