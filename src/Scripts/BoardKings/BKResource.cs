/*
 * Holds four currency amounts (two long, two int) that serialize to JSON under one-letter keys. It
 * supports field-by-field arithmetic, comparison and affordability checks. Every operator builds a
 * new struct from per-field results and leaves both operands untouched. Equality compares all four
 * fields, but < and > require every field to differ in the same direction, so two values can be
 * neither less, greater nor equal.
 */
using Newtonsoft.Json;

namespace BoardKings.Economy
{
    public struct BKResource
    {
        /// <summary>
        /// The JSON key is fixed by PropertyName, so renaming a property keeps the serialized form,
        /// while changing a key changes it.
        /// </summary>
        [JsonProperty (PropertyName = "c", NullValueHandling = NullValueHandling.Ignore)]
        public long Cash { get; set; }

        [JsonProperty(PropertyName = "k", NullValueHandling = NullValueHandling.Ignore)]
        public long Keys { get; set; }

        [JsonProperty(PropertyName = "p", NullValueHandling = NullValueHandling.Ignore)]
        public int PremiumCurrency { get; set; }

        [JsonProperty(PropertyName = "e", NullValueHandling = NullValueHandling.Ignore)]
        public int Energy { get; set; }

        public bool IsZero
        {
            get
            {
                // True only when all four fields are zero; a mix such as cash 5 and keys -5 is not
                // zero.
                return Cash == 0 && Keys == 0 && PremiumCurrency == 0 && Energy == 0;
            }
        }

        public override string ToString()
        {
            return string.Format("Cash: {0} Keys: {1} Premium: {2} Energy: {3}", Cash, Keys, PremiumCurrency, Energy);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            // Boxed BKResource values go to the typed overload; null or any other type gives
            // false.
            return obj is BKResource && Equals((BKResource)obj);
        }

        public bool Equals(BKResource other)
        {
            return Cash == other.Cash && Keys == other.Keys &&
                   Energy == other.Energy && PremiumCurrency == other.PremiumCurrency;
        }

        /// <summary>
        /// Joins the amounts in the order Cash, Keys, Energy, Premium, which differs from
        /// ToString's order; cash 5, keys 2, energy 0 and premium 1 give "5:2:0:1".
        /// </summary>
        public string GenerateUniqueString()
        {
            var result = string.Empty;

            result += Cash.ToString();
            result += ":";
            result += Keys.ToString();
            result += ":";
            result += Energy.ToString();
            result += ":";
            result += PremiumCurrency.ToString();

            return result;
        }

        // a long amount kept within the int fields
        public void SetLongEnergySafe(long energy)
        {
            // Clamps to the int range before the cast, so 3,000,000,000 becomes 2147483647 instead
            // of wrapping to a negative number.
            Energy = (int)System.Math.Max(int.MinValue, System.Math.Min(int.MaxValue, energy));
        }

        public void SetLongPremiumSafe(long premium)
        {
            PremiumCurrency = (int)System.Math.Max(int.MinValue, System.Math.Min(int.MaxValue, premium));
        }

        /// <summary>
        /// Copies field by field into an equal value.
        /// </summary>
        public BKResource Clone()
        {
            return new BKResource()
            {
                Cash            = Cash,
                Energy          = Energy,
                Keys            = Keys,
                PremiumCurrency = PremiumCurrency
            };
        }

        /// <summary>
        /// Checks each field in turn and stops at the first shortfall; an equal amount counts as
        /// affordable.
        /// </summary>
        public bool CanAfford (BKResource price)
        {
            if (Cash < price.Cash)
            {
                return false;
            }

            if (Energy < price.Energy)
            {
                return false;
            }

            if (Keys < price.Keys)
            {
                return false;
            }

            if (PremiumCurrency < price.PremiumCurrency)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A missing value and an all-zero value are treated alike.
        /// </summary>
        public static bool IsNullOrZero(BKResource? resource)
        {
            return !resource.HasValue || resource.Value.IsZero;
        }

        /// <summary>
        /// Builds a fresh all-zero struct on each access.
        /// </summary>
        public static BKResource Zero
        {
            get { return new BKResource(); }
        }

        /// <summary>
        /// Adds field by field: (cash 10, keys 1) + (cash 5, keys 2) gives cash 15, keys 3.
        /// </summary>
        public static BKResource operator +(BKResource a, BKResource b)
        {
            return new BKResource
            {
                Cash            = a.Cash            + b.Cash,
                Keys            = a.Keys            + b.Keys,
                Energy          = a.Energy          + b.Energy,
                PremiumCurrency = a.PremiumCurrency + b.PremiumCurrency
            };
        }

        /// <summary>
        /// Multiplies field by field rather than scaling, so a zero field in b clears that amount.
        /// </summary>
        public static BKResource operator *(BKResource a, BKResource b)
        {
            return new BKResource
            {
                Cash            = a.Cash            * b.Cash,
                Keys            = a.Keys            * b.Keys,
                Energy          = a.Energy          * b.Energy,
                PremiumCurrency = a.PremiumCurrency * b.PremiumCurrency
            };
        }

        /// <summary>
        /// Scales every field by one integer, widened to long for Cash and Keys.
        /// </summary>
        public static BKResource operator *(BKResource a, int b)
        {
            return new BKResource
            {
                Cash            = a.Cash            * (long)b,
                Keys            = a.Keys            * (long)b,
                Energy          = a.Energy          * b,
                PremiumCurrency = a.PremiumCurrency * b
            };
        }

        /// <summary>
        /// Results can be negative, because nothing clamps at zero.
        /// </summary>
        public static BKResource operator -(BKResource a, BKResource b)
        {
            return new BKResource
            {
                Cash            = a.Cash            - b.Cash,
                Keys            = a.Keys            - b.Keys,
                Energy          = a.Energy          - b.Energy,
                PremiumCurrency = a.PremiumCurrency - b.PremiumCurrency
            };
        }

        public static BKResource operator -(BKResource a)
        {
            return new BKResource
            {
                Cash            = -a.Cash,
                Keys            = -a.Keys,
                Energy          = -a.Energy,
                PremiumCurrency = -a.PremiumCurrency
            };
        }

        /// <summary>
        /// Integer division per field truncates toward zero; a zero field in b throws
        /// DivideByZeroException.
        /// </summary>
        public static BKResource operator /(BKResource a, BKResource b)
        {
            return new BKResource
            {
                Cash            = a.Cash             / b.Cash,
                Keys            = a.Keys             / b.Keys,
                Energy          = a.Energy           / b.Energy,
                PremiumCurrency = a.PremiumCurrency  / b.PremiumCurrency
            };
        }

        /// <summary>
        /// Each product is taken in float and truncated by the cast: cash 10 * 0.25f is 2.5, stored
        /// as 2.
        /// </summary>
        public static BKResource operator *(BKResource a, float f)
        {
            return new BKResource
            {
                Cash            = (long)(a.Cash * f),
                Keys            = (long)(a.Keys * f),
                Energy          = (int)(a.Energy * f),
                PremiumCurrency = (int)(a.PremiumCurrency * f),
            };
        }

        /// <summary>
        /// Truncates toward zero in the same way as the float multiply.
        /// </summary>
        public static BKResource operator /(BKResource a, float f)
        {
            return new BKResource
            {
                Cash            = (long)(a.Cash / f),
                Keys            = (long)(a.Keys / f),
                Energy          = (int)(a.Energy / f),
                PremiumCurrency = (int)(a.PremiumCurrency / f),
            };
        }

        /// <summary>
        /// Cash 1 against 2 with equal keys, energy and premium gives false for both &lt; and &gt;.
        /// </summary>
        public static bool operator <(BKResource a, BKResource b)
        {
            return a.Keys            < b.Keys &&
                   a.Cash            < b.Cash &&
                   a.Energy          < b.Energy &&
                   a.PremiumCurrency < b.PremiumCurrency;
        }

        public static bool operator >(BKResource a, BKResource b)
        {
            return a.Keys            > b.Keys &&
                   a.Cash            > b.Cash &&
                   a.Energy          > b.Energy &&
                   a.PremiumCurrency > b.PremiumCurrency;
        }

        public static bool operator == (BKResource a, BKResource b)
        {
            return a.Cash   == b.Cash &&
                   a.Keys   == b.Keys &&
                   a.Energy == b.Energy &&
                   a.PremiumCurrency == b.PremiumCurrency;
        }

        public static bool operator != (BKResource a, BKResource b)
        {
            return !(a == b);
        }
    }
}
