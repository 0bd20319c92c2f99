/*
 * Saves and restores a puzzle in progress as XML: Serialize writes the fields and the list of
 * pieces into a fresh memory stream, and Load, with its helpers GetPieces and GetPieceState, reads
 * them back from an XmlReader. The reader side uses name-checked reads in a fixed sequence, so the
 * element order Serialize writes is the order Load expects, and the two must change together.
 * ImageUrl and PuzzleId are optional on both sides. Apart from Cheated, whose read failure is
 * ignored, Load requires every other element.
 */
using SimplePlayer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Windows;

namespace Player
{
    public class PuzzleState
    {
        public string Filename;
        public int Count;
        public string ImageUrl;
        public bool ShowPreview;
        public string PuzzleId;
        public int TimeInSeconds;
        public bool Cheated;
        public double Zoom;
        public double XOffset;
        public double YOffset;
        public List<PieceState> Pieces;
 
        /// <summary>
        /// Writes the state in the order Load reads it and returns the stream rewound to its start;
        /// the XmlWriter is flushed but never closed, and the stream is left open for the caller.
        /// </summary>
        public Stream Serialize()
        {
            MemoryStream stream = new MemoryStream();
            XmlWriter writer = XmlWriter.Create(stream);
            writer.WriteStartElement("PuzzleState");
                writer.WriteElementString("Filename", this.Filename);
                writer.WriteElementInt("Count", this.Count);
                // ImageUrl is left out when null; Load then leaves it null.
                if (this.ImageUrl != null)
                {
                    writer.WriteElementString("ImageUrl", this.ImageUrl);
                }
                writer.WriteStartElement("ShowPreview");
                writer.WriteValue(ShowPreview);
                writer.WriteEndElement();
                // PuzzleId likewise appears only when set, and Load checks for its start tag
                // before reading it.
                if (this.PuzzleId != null) writer.WriteElementString("PuzzleId", this.PuzzleId);
                writer.WriteElementInt("TimeInSeconds", this.TimeInSeconds);
                writer.WriteElementBoolean("Cheated", this.Cheated);
                writer.WriteElementDouble("Zoom", this.Zoom);
                writer.WriteElementDouble("XOffset", this.XOffset);
                writer.WriteElementDouble("YOffset", this.YOffset);
            
                writer.WriteStartElement("Pieces");
                foreach (PieceState p in this.Pieces)
                {
                    writer.WriteStartElement("PieceState");
                    writer.WriteElementDouble("Angle", p.Angle);
                    writer.WriteStartElement("Position");
                    writer.WriteElementDouble("X", p.Position.X);
                    writer.WriteElementDouble("Y", p.Position.Y);
                    writer.WriteEndElement();
                    writer.WriteElementInt("Index", p.Index);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            writer.WriteEndElement();
            
            writer.Flush();
            stream.Flush();
            // Writing leaves the position at the end, where a reader would find nothing, so the
            // stream is rewound before it is returned.
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Expects the reader at the PuzzleState start tag (ReadStartElement first moves past
        /// non-content nodes such as the XML declaration) and leaves it after the matching end tag.
        /// Each named read throws XmlException when the current element has a different name.
        /// </summary>
        public static PuzzleState Load(XmlReader XmlReader)
        {
            PuzzleState ps = new PuzzleState();
            XmlReader.ReadStartElement("PuzzleState");
                ps.Filename = XmlReader.ReadElementContentAsString("Filename", "");
                ps.Count = XmlReader.ReadElementContentAsInt("Count", "");

                try
                {
                    // When ImageUrl was not written, the current element is ShowPreview, so the
                    // named read throws and ImageUrl stays null.
                    ps.ImageUrl = XmlReader.ReadElementContentAsString("ImageUrl", "");
                }
                catch (XmlException)
                { 
                }
                
                ps.ShowPreview = XmlReader.ReadElementContentAsBoolean("ShowPreview", "");
                if (XmlReader.IsStartElement("PuzzleId")) ps.PuzzleId = XmlReader.ReadElementContentAsString();
                ps.TimeInSeconds = XmlReader.ReadElementContentAsInt("TimeInSeconds", "");
                try
                {
                    // The value is read as an integer, and any nonzero number becomes true; if the
                    // read fails, the exception is swallowed and Cheated keeps its default of
                    // false.
                    ps.Cheated = Convert.ToBoolean(XmlReader.ReadElementContentAsInt("Cheated", ""));
                }
                catch
                {
                }
                ps.Zoom = XmlReader.ReadElementContentAsDouble("Zoom", "");
                ps.XOffset = XmlReader.ReadElementContentAsDouble("XOffset", "");
                ps.YOffset = XmlReader.ReadElementContentAsDouble("YOffset", "");
                ps.Pieces = GetPieces(XmlReader);
            XmlReader.ReadEndElement();
            return ps;
        }

        /// <summary>
        /// Reads PieceState children until the next node is not a start element, which is the
        /// closing Pieces tag. An empty Pieces element, self-closing as the writer makes it, gives
        /// an empty list.
        /// </summary>
        static public List<PieceState> GetPieces(XmlReader XmlReader)
        {
            bool empty = XmlReader.IsStartElement("Pieces") && XmlReader.IsEmptyElement;
            XmlReader.ReadStartElement("Pieces");
            List<PieceState> lps = new List<PieceState>();
            // Any start element inside Pieces is handed to GetPieceState, which throws unless it
            // is named PieceState.
            while (XmlReader.IsStartElement())
            {
                lps.Add(GetPieceState(XmlReader));
            }
            // ReadStartElement consumes an empty Pieces element whole, so it has no end tag, and
            // calling ReadEndElement then would fail.
            if (!empty) XmlReader.ReadEndElement();
            return lps;
        } 

        /// <summary>
        /// Reads one piece in the writer's order: Angle, then Position with X and Y, then Index. It
        /// consumes the piece's end tag, so the reader sits on the next sibling or on the closing
        /// Pieces tag.
        /// </summary>
        static public PieceState GetPieceState(XmlReader XmlReader)
        {
            XmlReader.ReadStartElement("PieceState");
                PieceState ps = new PieceState();
                ps.Angle = XmlReader.ReadElementContentAsDouble("Angle", "");
                XmlReader.ReadStartElement("Position");
                    double x = XmlReader.ReadElementContentAsDouble("X", "");
                    double y = XmlReader.ReadElementContentAsDouble("Y", "");
                    ps.Position = new Point(x, y);
                XmlReader.ReadEndElement();
                ps.Index = XmlReader.ReadElementContentAsInt("Index", "");
            XmlReader.ReadEndElement();
            return ps;
        }
    }
}
