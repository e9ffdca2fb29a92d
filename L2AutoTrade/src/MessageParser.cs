/*
 * Parses a pipe-separated message of numeric tag=value fields into public order fields and turns
 * them into an OrderValue. The constructor builds a table from tag to setter and parses at once,
 * so every instance is either parsed or holds an error message; a ParseException never reaches the
 * caller. DoParsing first splits the text into entries, then hands each value to the setter for
 * its tag, which checks and stores it. A setter's SetterException is rewrapped as a ParseException
 * naming the tag. GetOrderValue may only be called after a successful parse.
 */
using System;
using System.Collections.Generic;
using CALRIRIX.GeneralFunctionLibrary.Fix;
using L2AutoTradeCommn;

namespace L2AutoTrade
{
    public class MessageParser
    {
        /// <summary>
        /// Thrown by setters for a bad value; DoParsing rewraps it as a ParseException that names
        /// the tag.
        /// </summary>
        private class SetterException : Exception { public SetterException(String message) : base(message) { } }
        private class ParseException : Exception { public ParseException(String message) : base(message) { } }

        public const char SOR_ALIAS = '|';
        public const char TAGVAL_SEP = '=';

        public const string TIMESTAMP_FMT = "yyyyMMdd-HH:mm:ss";

        delegate void Setter(String value);
        /// <summary>
        /// Any tag missing from this table makes the whole parse fail, so a new field needs both an
        /// entry here and a setter.
        /// </summary>
        private readonly Dictionary<FixTag, Setter> m_fieldSetters;



        private Boolean m_parsingSuccess;
        private String m_parsingErrorMsg;

        // fix fields
        public DateTime m_submittedTime;
        /// <summary>
        /// Fields the message never sets keep their defaults (null strings, zero numbers); a tag
        /// repeated in the message overwrites its earlier value.
        /// </summary>
        public String m_account;
        public String m_symbol;
        public String m_side;
        public Double m_price;
        public Double m_orderQty;
        public String m_expireTime;
        public String m_ordType;
        public Double m_stopPx;
        public String m_timeInForce;




        public MessageParser(String message)
        {
            m_fieldSetters = new Dictionary<FixTag, Setter>()
                                 {
                                     {FixTag.Account, SetAccount},
                                     {FixTag.Symbol, SetSymbol},
                                     {FixTag.Side, SetSide},
                                     {FixTag.Price, SetPrice},
                                     {FixTag.OrderQty, SetOrderQty},
                                     {FixTag.ExpireTime, SetExpireTime},
                                     {FixTag.OrdType, SetOrdType},
                                     {FixTag.StopPx, SetStopPx},
                                     {FixTag.TimeInForce, SetTimeInForce}
                                 };


            // Only ParseException is caught; any other exception from parsing leaves the
            // constructor.
            try
            {
                DoParsing(message);
                m_parsingSuccess = true;
            }

            catch (ParseException e)
            {
                m_parsingSuccess = false;
                m_parsingErrorMsg = e.Message;
            }
        }

        /// <summary>
        /// m_submittedTime is not passed on to the order.
        /// </summary>
        internal OrderValue GetOrderValue()
        {
            if (!ParsingSuccess)
            {
                throw new InvalidOperationException("The message was not parsed correctly, hence no order can be created.");
            }

            OrderValue orderValue = new OrderValue(
                m_account,
                m_symbol,
                m_side,
                m_price,
                m_orderQty,
                m_expireTime,
                m_ordType,
                m_stopPx,
                m_timeInForce);

            return orderValue;
        }

        public String ParsingErrorMsg { get { return m_parsingErrorMsg; } }

        public Boolean ParsingSuccess { get { return m_parsingSuccess; } }


        private void DoParsing(String message)
        {
            // split the message into K=V entries
            if (String.IsNullOrEmpty(message))
                throw new ParseException("The FIX message is empty");

            List<String> entries = new List<string>();

            // A doubled separator is an escaped literal '|', a single one ends the entry;
            // "1=A||B|55=X" yields "1=A|B" and "55=X".
            String entry = "";
            for (int i = 0; i < message.Length; i++)
            {
                Char c = message[i];

                if (c == SOR_ALIAS)
                {
                    // A leading separator adds an empty entry, which later fails the tag=value
                    // check.
                    if (i + 1 < message.Length)
                    {
                        if (message[i + 1] != SOR_ALIAS)
                        {
                            entries.Add(entry);
                            entry = "";
                        }

                        else
                        {
                            entry += SOR_ALIAS;
                            // Skips the second '|' of the escaped pair.
                            i++;
                        }
                    }
                    else
                    {
                        throw new ParseException("Separator char at the end of the message");
                    }
                }
                else
                {
                    entry += c;
                }
            }

            // The last entry has no separator after it, so it is added here.
            entries.Add(entry);



            foreach (String kv in entries)
            {
                // Splits at the first '=' only, so values may contain '='; "58=a=b" gives tag 58
                // and value "a=b".
                String[] tagval = kv.Split(new char[] { TAGVAL_SEP }, 2);
                if (tagval.Length != 2) throw new ParseException("The field format is not '<tag>=<value>'");

                int intTag;
                if (!int.TryParse(tagval[0], out intTag)) throw new ParseException("The tag is not an integer");

                FixTag tag;
                try
                {
                    tag = (FixTag)intTag;
                }
                catch (InvalidCastException)
                {
                    throw new ParseException("The tag is not a valid FIX tag number.");
                }

                Setter setter;
                // A tag number with no setter, whether FixTag names it or not, ends the parse with
                // an error.
                if (m_fieldSetters.TryGetValue(tag, out setter))
                {
                    try { setter(tagval[1]); }
                    catch (SetterException e)
                    {
                        String msg = String.Format("Error in FIX field {0}: incorrect value ({1})", tagval[0], e.Message);
                        throw new ParseException(msg);
                    }
                }
                else
                {
                    throw new ParseException(String.Format("Don't know how to handle this FIX tag: {0}", tag));
                }
            }

            // Reached only when every entry was stored.
            PostSet();
        }

        private void PostSet()
        {
            // Local time when parsing finished, not a time taken from the message.
            m_submittedTime = DateTime.Now;
        }

        private void SetAccount(String value)
        {
            m_account = value;
        }

        private void SetSymbol(String value)
        {
            m_symbol = value;
        }

        private void SetSide(String value)
        {
            // An empty value fails this check too.
            if (value.Length != 1)
                throw new SetterException("The field value is not 1 character long.");

            m_side = value;
        }

        private void SetPrice(String value)
        {
            // TryParse writes the field directly and uses the current culture, so the accepted
            // decimal separator depends on the machine; on failure the field is left at 0.
            if (!Double.TryParse(value, out m_price))
            {
                throw new SetterException("The field value must be a floating point number.");
            }
        }

        private void SetOfferPx(String value)
        {
            if (!Double.TryParse(value, out m_price))
            {
                throw new SetterException("The field value must be a floating point number.");
            }
        }

        private void SetOrderQty(String value)
        {
            // Parsed as a Double, so fractional quantities pass.
            if (!Double.TryParse(value, out m_orderQty))
            {
                throw new SetterException("The field value must be a floating point number.");
            }
        }

        private void SetExpireTime(String value)
        {
            m_expireTime = value;
        }

        private void SetOrdType(String value)
        {
            m_ordType = value;
        }

        private void SetStopPx(String value)
        {
            // Follows the same rule as Price.
            if (!Double.TryParse(value, out m_stopPx))
            {
                throw new SetterException("The field value must be a floating point number.");
            }
        }
        private void SetTimeInForce(String value)
        {
            m_timeInForce = value;
        }

    }
}
