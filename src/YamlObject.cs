/*
 * Wraps YamlDotNet nodes so that lookups chain without null checks. load keeps the first
 * document's root, or nothing when there is no document. get by key or index wraps the child, or
 * wraps null on a miss, and on such a wrapper Count, s and valid give 0, null and false.
 */
using System.IO;
using YamlDotNet.RepresentationModel;

/// <summary>
/// A node of a YAML document. A missing key or index gives an invalid object with Count 0.
/// </summary>
public class YamlObject
{
	readonly YamlNode node;

	YamlObject(YamlNode node)
	{
		this.node = node;
	}

	public static YamlObject load(string text)
	{
		var stream = new YamlStream();
		stream.Load(new StringReader(text));
		return new YamlObject(stream.Documents.Count > 0 ? stream.Documents[0].RootNode : null);
	}

	public YamlObject get(string key)
	{
		YamlNode value = null;
		(node as YamlMappingNode)?.Children.TryGetValue(new YamlScalarNode(key), out value);
		return new YamlObject(value);
	}

	public YamlObject get(int index)
	{
		var sequence = node as YamlSequenceNode;
		return new YamlObject(sequence != null && index >= 0 && index < sequence.Children.Count ? sequence.Children[index] : null);
	}

	public int Count
	{
		get
		{
			if (node is YamlSequenceNode sequence)
				return sequence.Children.Count;
			return node is YamlMappingNode mapping ? mapping.Children.Count : 0;
		}
	}

	public string s()
	{
		return (node as YamlScalarNode)?.Value;
	}

	public bool valid()
	{
		return node != null;
	}
}
