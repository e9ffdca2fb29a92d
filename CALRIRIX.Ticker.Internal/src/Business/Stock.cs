/*
 * Holds one stock's symbol, display name, price and net change, and notifies subscribers when the
 * price or net change is set. Setting NetChange stamps the time and compares the new value with
 * the one before it to derive a direction. Stocks round-trip through XML as "stock" elements
 * carrying symbol and display_name attributes, and GetStocksFromXml rebuilds them through the
 * private node constructor. Handlers are started with BeginInvoke, so the setters do not wait for
 * them to finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CALRIRIX.Business;


namespace CALRIRIX.Ticker.Internal.Business
{
    public class Stock
	{
		/// <summary>
		/// The signs match Math.Sign(previous - new): a rise gives a negative difference, so UP is
		/// -1.
		/// </summary>
		public enum ENetChange : int
		{
			NONE = 0,
			UP = -1,
			DOWN = +1,
		}

		private InstrumentDefinitionClass _instrument;
		/// <summary>
		/// Stays -1 until a caller assigns a position.
		/// </summary>
		private int _indexInCollection = -1;
		private String _symbol = String.Empty;
		private String _displayName = String.Empty;
		private decimal _currentPrice;
		private ENetChange _netChangeDirection = ENetChange.NONE;
		private decimal _netChange;
		private decimal? _previousNetChange = null;
		private DateTime _lastNetChangeTime = DateTime.MinValue;

		public Stock( String symbol, String displayName )
		{
            _symbol = symbol;
            _displayName = displayName;
		}

        private Stock( XmlNode node )
        {
            FromXml( node );
        }

		public InstrumentDefinitionClass Instrument
		{
			get { return _instrument; }
			set { _instrument = value; }
		}

		public int IndexInCollection
		{
			get { return _indexInCollection; }
			set	{ _indexInCollection = value; }
		}

        public String Symbol
		{
			get { return _symbol; }
			set { _symbol = value; }
		}

		public String DisplayName
		{
			get { return _displayName; }
			set { _displayName = value; }
		}

		public decimal CurrentPrice
		{
			get { return _currentPrice; }
			set
			{
				_currentPrice = value; 
				FireCurrentPriceUpdated();
			}
		}

		public decimal NetChange
		{
			get { return _netChange; }
			set
			{
				_netChange = value;
				_lastNetChangeTime = DateTime.Now;

				// On the first assignment the previous value equals the new one, so the direction
				// comes out NONE.
				if( !_previousNetChange.HasValue )
					_previousNetChange = _netChange;
				// For example, going from 1.5 to 2.0 gives Math.Sign(-0.5) = -1, which is UP;
				// repeating 2.0 gives 0, which is NONE.
				_netChangeDirection = (ENetChange)Math.Sign( _previousNetChange.Value - _netChange );
				_previousNetChange = _netChange;
				FireNetChangeUpdated();
			}
		}

		public ENetChange NetChangeDirection
		{
			get { return _netChangeDirection; }
		}

		public DateTime NetChangeTime
		{
			get { return _lastNetChangeTime; }
		}

		public event EventHandler CurrentPriceUpdated;
		private void FireCurrentPriceUpdated()
		{
			// Each subscriber is started separately, so one slow handler does not delay the
			// others.
			if( CurrentPriceUpdated != null )
				foreach( EventHandler eh in CurrentPriceUpdated.GetInvocationList() )
					eh.BeginInvoke( this, null, null, null );
		}

		public event EventHandler NetChangeUpdated;
		private void FireNetChangeUpdated()
		{
			if( NetChangeUpdated != null )
				foreach( EventHandler eh in NetChangeUpdated.GetInvocationList() )
					eh.BeginInvoke( this, null, null, null );
		}
        
        public XmlNode ToXml(XmlDocument doc)
        {
            XmlNode ret = doc.CreateElement( "stock" );

            XmlAttribute attr = doc.CreateAttribute("symbol");
            attr.Value = _symbol;
            if( ret.Attributes != null )
                ret.Attributes.Append( attr );

            attr = doc.CreateAttribute( "display_name" );
            attr.Value = _displayName;
            if( ret.Attributes != null )
                ret.Attributes.Append( attr );

            return ret;
        }

        private void FromXml( XmlNode node )
        {
            if( node.Attributes != null )
            {
                // A node lacking either attribute makes the indexer return null, and reading Value
                // then throws.
                _symbol = node.Attributes["symbol"].Value;
                _displayName = node.Attributes["display_name"].Value;
            }
        }

        // Static

        public static List<Stock> GetStocksFromXml( XmlNodeList xmlList )
        {
            // Builds one Stock per node in list order; price, net change, instrument and index
            // keep their defaults.
            List<Stock> ret = new List<Stock>();

            foreach( XmlNode n in xmlList )
            {
                Stock stock = new Stock( n );
                ret.Add( stock );
            }
            return ret;
        }
	}
}
