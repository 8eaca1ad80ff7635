/*
 * A UI mesh effect that spreads a Text's characters apart by shifting each glyph's vertices
 * sideways, while keeping left, centred or right alignment. Changing spacing marks the graphic's
 * vertices dirty, so the mesh is rebuilt and ModifyMesh runs. ModifyMesh pulls the triangle
 * stream, shifts it in ModifyVertices and writes it back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI {
    [AddComponentMenu("UI/Effects/Letter Spacing", 14)]
    public class LetterSpacing : BaseMeshEffect {
        [SerializeField]
        private float m_spacing = 0f;

        protected LetterSpacing() { }

        /// <summary>
        /// Setting the same value does nothing. A change forces a mesh rebuild when a graphic is
        /// attached.
        /// </summary>
        public float spacing {
            get {
                return m_spacing;
            }
            set {
                if (m_spacing == value) {
                    return;
                }
                m_spacing = value;
                if (graphic != null) {
                    graphic.SetVerticesDirty();
                }
            }
        }

        public override void ModifyMesh(VertexHelper vh) {
            if (!IsActive()) {
                return;
            }
            // The triangle stream holds six vertices per glyph quad, and ModifyVertices relies on
            // that layout.
            var verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            this.ModifyVertices(verts);
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
        public void ModifyVertices(List<UIVertex> verts) {
            if (!IsActive()) {
                return;
            }

            var text = this.GetComponent<Text>();

            if (text == null) {
                Debug.LogWarning("LetterSpacing: Missing Text component");
                return;
            }

            // get lines
            var lines = text.text.Split(new char[] { '\n' });

            Vector3 v;

            // Spacing is measured in hundredths of the font size: spacing 10 at font size 20 adds
            // 2 units between characters.
            var letterSpacing = this.spacing * text.fontSize / 100;

            // The horizontal alignment fraction: 0 left, 0.5 centre, 1 right.
            var alignmentFactor = 0f;
            // we only determine horizontal alignment, since vertical will do down like we'd expect
            switch (text.alignment) {
                case TextAnchor.LowerLeft:
                case TextAnchor.MiddleLeft:
                case TextAnchor.UpperLeft:
                    alignmentFactor = 0f; break;
                case TextAnchor.LowerCenter:
                case TextAnchor.MiddleCenter:
                case TextAnchor.UpperCenter:
                    alignmentFactor = 0.5f; break;
                case TextAnchor.LowerRight:
                case TextAnchor.MiddleRight:
                case TextAnchor.UpperRight:
                    alignmentFactor = 1f; break;
            }

            // Glyph counter across the whole text rather than per line. Glyph i owns vertices 6i
            // to 6i+5.
            var i = 0;
            for (var l = 0; l < lines.Length; l++) {
                var line = lines[l];
                // Shifts a line back by a share of its added width so the alignment holds. A
                // centred 5-character line at 2 units per gap has an offset of 4, so its
                // characters move by -4, -2, 0, 2 and 4.
                var horizontalOffset = (line.Length - 1) * letterSpacing * alignmentFactor;
                for (var c = 0; c < line.Length; c++) {
                    var a = (i * 6);
                    var b = (i * 6) + 1;
                    var d = (i * 6) + 2;
                    var e = (i * 6) + 3;
                    var f = (i * 6) + 4;
                    var g = (i * 6) + 5;
                    // Stops as soon as the text has more characters than the mesh has quads.
                    if (g < verts.Count) {
                        var ach = verts[a];
                        var bch = verts[b];
                        var cch = verts[d];
                        var dch = verts[e];
                        var ech = verts[f];
                        var fch = verts[g];
                        v = (Vector3.right * ((letterSpacing) * (float)(c)) - (new Vector3(horizontalOffset, 0f)));
                        ach.position += v;
                        bch.position += v;
                        cch.position += v;
                        dch.position += v;
                        ech.position += v;
                        fch.position += v;
                        verts[a] = ach;
                        verts[b] = bch;
                        verts[d] = cch;
                        verts[e] = dch;
                        verts[f] = ech;
                        verts[g] = fch;
                        i++;
                    } else {
                        return;
                    }
                }
                i++; // newline char takes up a vert
            }
        }
    }
}
