/*
 * Groups the drawing pieces of one track: lists of lines, arrows, arrow labels, parking labels,
 * break labels, markers and hidden objects, plus two untyped references, DrawedObject and
 * DrawingContainer. Only ParkingSignatures has a concrete element type, and the other lists hold
 * plain objects, so code reading them must cast what it takes out. The constructor creates six of
 * the lists empty.
 */
using System.Collections.Generic;
using Scout.Infrastructure.Client;

namespace Scout.Explorer.Modules.Tracks.Layer.Data
{
    internal class TrackDrawObject
    {
        private List<object> _lines;
        private List<object> _arrows;
        private List<object> _arrowSignatures;
        private List<ParkingSignatureObject> _parkingSignatures;
        private List<object> _breakSignatures;
        private List<object> _markers;
        private object _drawedObject;
        private object _drawingContainer;
        private List<object> _hiddenObjects;

        /// <summary>
        /// Markers is not assigned here, so it stays null until set, unlike the six lists created
        /// below, which start empty.
        /// </summary>
        public TrackDrawObject()
        {
            Lines = new List<object>();
            Arrows = new List<object>();
            ArrowSignatures = new List<object>();
            ParkingSignatures = new List<ParkingSignatureObject>();
            BreakSignatures = new List<object>();
            HiddenObjects = new List<object>();
        }

        /// <summary>
        /// Every list property has a public setter, so a caller can replace a list, or set it to
        /// null, after construction.
        /// </summary>
        public List<object> Lines
        {
            get { return _lines; }
            set { _lines = value; }
        }

        public List<object> Arrows
        {
            get { return _arrows; }
            set { _arrows = value; }
        }

        public List<object> ArrowSignatures
        {
            get { return _arrowSignatures; }
            set { _arrowSignatures = value; }
        }

        public List<ParkingSignatureObject> ParkingSignatures
        {
            get { return _parkingSignatures; }
            set { _parkingSignatures = value; }
        }

        public List<object> BreakSignatures
        {
            get { return _breakSignatures; }
            set { _breakSignatures = value; }
        }

        public List<object> Markers
        {
            get { return _markers; }
            set { _markers = value; }
        }

        public object DrawedObject
        {
            get { return _drawedObject; }
            set { _drawedObject = value; }
        }

        public object DrawingContainer
        {
            get { return _drawingContainer; }
            set { _drawingContainer = value; }
        }

        public List<object> HiddenObjects
        {
            get { return _hiddenObjects; }
            set { _hiddenObjects = value; }
        }
    }
}
