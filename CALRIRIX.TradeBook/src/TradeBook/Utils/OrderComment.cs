/*
 * XML-serializable pair of an order id, written as the id attribute, and its comment, written as
 * element text, used to save and restore comments.
 */
using System;
using System.Xml.Serialization;

namespace CALRIRIX.TradeBook.Utils
{
	[Serializable]
	public sealed class OrderComment
	{
		[XmlAttribute("id")]
		public string OrderId
		{
			get
			{
				return this._orderId;
			}
			set
			{
				this._orderId = value;
			}
		}

		[XmlText]
		public string Comment
		{
			get
			{
				return this._comment;
			}
			set
			{
				this._comment = value;
			}
		}

		private string _orderId;

		private string _comment;
	}
}
