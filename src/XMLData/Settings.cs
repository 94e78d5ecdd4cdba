/*
 * XML serialization shapes for the settings file. Window, sound and the skip-intro flag are child
 * elements named after their fields. Repeated input elements and their bind children appear as
 * lists, and the remaining values are read from attributes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace XMLData
{
	public class Window
	{
		[XmlAttribute("fullscreen")]
		public bool fullscreen;
	}
	public class Sound
	{
		[XmlAttribute("volume")]
		public uint volume;
	}
	public class Input
	{
		[XmlAttribute("type")]
		public string type;

		[XmlElement("bind")]
		public List<Bind> bind;
	}

	public class Bind
	{
		[XmlAttribute("action")]
		public string action;
		[XmlAttribute("button")]
		public string button;
	}

	public class Settings
	{
		public Window window;
		public Sound sound;
		public bool skipintro;
		[XmlElement("input")]
		public List<Input> input;
	}
}
