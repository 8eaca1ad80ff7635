/*
 * Zooms the camera by mouse and touch. Pointer down and up events keep a map of the active
 * pointers and their press order. Each frame, Update sets the main camera's orthographic size from
 * the scroll wheel or, when exactly two pointers are down, from the pinch distance, clamped to
 * minZoom and maxZoom and rounded to one decimal.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;

public class Zoom : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
     private Dictionary<int, PointerEventData> pointers;
     private List<int> ids;
     public float zoomSpeed = 0.1f;

    public float minZoom = 4.5f;
    public float maxZoom = 10.5f;

    private void Start() {
        pointers = new Dictionary<int, PointerEventData>();
        ids = new List<int>();
    }

    /// <summary>
    /// Removing the id first keeps Dictionary.Add from throwing on a repeated id and moves that id
    /// to the end of the press order.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData) {
        var id = eventData.pointerId;
        ids.Remove(id);
        ids.Add(id);
        pointers.Remove(id);
        pointers.Add(id, eventData);
    }

    public void OnPointerUp(PointerEventData eventData) {
        var id = eventData.pointerId;
        ids.Remove(id);
        pointers.Remove(id);
    }

    private void Update() {

        var mouseScroll = Input.GetAxis("Mouse ScrollWheel");
        if(mouseScroll != 0) {
            // The wheel gives about 0.1 a notch, so a notch changes the size by about one.
            var to = Camera.main.orthographicSize + mouseScroll*10f;
            to = Math.Min(Math.Max(to, minZoom), maxZoom);
            Camera.main.orthographicSize = (float)Math.Round(to, 1);
        }
        else if(pointers.Count == 2) {
            var pointer0 = pointers[ids[0]];
            var pointer1 = pointers[ids[1]];

            // Subtracting delta gives last frame's positions. Spreading the fingers makes the
            // difference negative and shrinks the size: with zoomSpeed 0.1, fingers going from 200
            // to 220 pixels apart lower the size by 2.
            var p0 = pointer0.position-pointer0.delta;
            var p1 = pointer1.position-pointer1.delta;
            float prevTouchDeltaMag = (p0 - p1).magnitude;
            float touchDeltaMag = (pointer0.position - pointer1.position).magnitude;

            var deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

            var to = Camera.main.orthographicSize + deltaMagnitudeDiff * zoomSpeed;
            to = Math.Min(Math.Max(to, minZoom), maxZoom);
            to = (float)Math.Round(to, 1);

            // Three specific rounded sizes are replaced by neighbouring ones after clamping.
            if(Mathf.Approximately(to, 4.9f)) {
                to = 5f;
            } else if(Mathf.Approximately(to, 5.6f)) {
                to = 5.7f;
            } else if(Mathf.Approximately(to, 7.6f)) {
                to = 7.7f;
            }

            Camera.main.orthographicSize = to;
        }
    }
}
