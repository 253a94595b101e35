// Stand-in for Mono.Android's Android.Content.ClipData: a clip of items (the label is not kept).
using System.Collections.Generic;

namespace Android.Content
{
	public class ClipData
	{
		private readonly List<Item> items = new List<Item>();

		private ClipData(Item item)
		{
			items.Add(item);
		}

		public static ClipData NewPlainText(string label, string text)
		{
			return new ClipData(new Item(text));
		}

		public Item GetItemAt(int index)
		{
			return items[index];
		}

		public class Item
		{
			public Item(string text)
			{
				Text = text;
			}

			public string Text { get; private set; }
		}
	}
}
