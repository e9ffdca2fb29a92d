/*
 * Presents a portfolio holding as a position row, with share-style names over the base row's
 * values. The adapter factory builds these rows only from PortfolioDefinition entries.
 */
using System;
using CALRIRIX.Business;
using CALRIRIX.Business.Positions.Repository;
using CALRIRIX.Business.Positions.XMLBinding;
using CALRIRIX.Positions;

namespace Positions.Portfolio
{
    /// <summary>A share holding: quantity at an average price, valued at the latest price.</summary>
    public class PortfolioRowObject : OpenPositionRowObject
    {
        public PortfolioRowObject(PortfolioDefinition holding) : base(holding)
        {
        }

        public string StockCode => Symbol;
        public decimal BookCost => Consideration;
        /// <summary>
        /// NoPrice carries through unchanged. Otherwise, for example, a price of 2.5 and a size of
        /// 400 give 1000.
        /// </summary>
        public decimal MarketValue => CurrentPrice == NoPrice ? NoPrice : CurrentPrice * Size;
        /// <summary>
        /// The market value is passed through ToBase, so NoPrice reaches ToBase too.
        /// </summary>
        public decimal MarketValueBaseCurrency => ToBase(MarketValue);
        public decimal BaseCurrencyDailyProfitLoss => ToBase(DailyProfitLoss);
        public DateTime? LastModifiedDate => Date;
        public string InstrumentExpireDate => ContractExpiryDate;
    }

    public class PosScreenPortfolioAdapterFactory : IPositionAdapterFactory<PortfolioRowObject>
    {
        public PortfolioRowObject GetAdapter(PosKeeperEntry entry)
        {
            var holding = entry as PortfolioDefinition;
            // Any other kind of entry makes the factory throw.
            if (holding == null)
                throw new Exception("PosScreenPortfolioAdapterFactory invalid adapted type");
            return new PortfolioRowObject(holding);
        }
    }
}
