namespace ElveRo.WebCommUtils.Comm.ReverseServer
{
    using System;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Text;
    using ElveRo.WebCommUtils.Logging;

    /// <summary>
    /// Implementation of IChannelMatcher where matching is done by testing the channel's properties.
    /// Channel matches if all properties passed to constructor matches those of the channel
    /// (a channel can have more properties than used here).
    /// </summary>
    public class ChannelPropertyMatcher : IChannelMatcher
    {
        /// <summary>
        /// Names are kept as given; NameValueCollection compares keys case-insensitively by
        /// default.
        /// </summary>
        private readonly NameValueCollection properties;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="properties"></param>
        public ChannelPropertyMatcher(NameValueCollection properties)
        {
            if (properties == null)
                throw new ArgumentNullException("properties");
            this.properties = properties;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="properties">String array where the first dimmension is the number of properties and the
        /// second is always 2 (index 0: Property-name, index 1: Property-value)</param>
        public ChannelPropertyMatcher(string[,] properties)
        {
            if (properties == null)
                throw new ArgumentNullException("properties");
            // Each row must be a name/value pair; a later row with the same name overwrites an
            // earlier one.
            if (properties.GetLength(1) != 2)
                throw new ArgumentException("Invalid array dimmension", "properties");

            this.properties = new NameValueCollection();

            for(int i = 0; i < properties.GetLength(0); i++)
            {
                // A null value is stored as-is and later matches only a channel that lacks the
                // property or holds null.
                this.properties[properties[i,0]] = properties[i,1];
            }
        }

        #region IChannelMatcher Members

        /// <summary>
        /// Returns true if all properties used to construct the ChannelPropertyMatcher
        /// are in the channel's property list (which can be a superset) and the values match.
        /// </summary>
        /// <param name="station"></param>
        /// <returns></returns>
        public bool IsMatch(IChannel station)
        {
            // A null station throws NullReferenceException here, since no argument check is made.
            NameValueCollection chanProps = station.Properties;
            // An empty property set matches every channel, because the loop never runs.
            foreach (string k in this.properties)
            {
                // Values are compared by ordinal string equality, so "ABC" and "abc" do not match.
                if (chanProps[k] != this.properties[k])
                    return false;
            }
            return true;
        }

        #endregion

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (GetType() != obj.GetType())
                return false;
            ChannelPropertyMatcher other = (ChannelPropertyMatcher)obj;
            // Every key here must equal the other's value, and the counts must be the same, so
            // both hold the same keys.
            foreach (string k in this.properties)
            {
                if (this.properties[k] != other.properties[k])
                    return false;
            }
            // Equals is overridden without GetHashCode, so instances should not be used as hash
            // keys.
            return this.properties.Count == other.properties.Count;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[Props:");
            bool first = true;
            foreach (string k in this.properties)
            {
                if (first)
                    first = false;
                else
                    sb.Append(", ");
                sb.Append(k);
                sb.Append("=");
                sb.Append(this.properties[k]);
            }
            sb.Append("]");
            return sb.ToString();
        }
    }
}
