/*
 * Keeps a list of distinct channels behind one lock; lookups and filtering work on copies, so
 * callers never iterate the live list.
 */
namespace ElveRo.WebCommUtils.Comm.ReverseServer
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Thread-safe set of channels.
    /// </summary>
    internal class ChannelPool
    {
        private readonly List<IChannel> channels = new List<IChannel>();

        public void Add(IChannel channel)
        {
            lock (channels)
            {
                // Adding a channel already present, as judged by its Equals, does nothing.
                if (!channels.Contains(channel))
                {
                    channels.Add(channel);
                }
            }
        }

        /// <summary>
        /// Returns the removed channel, or null when it was not in the pool.
        /// </summary>
        public IChannel Remove(IChannel channel)
        {
            lock (channels)
            {
                return channels.Remove(channel) ? channel : null;
            }
        }

        public bool Contains(IChannel channel)
        {
            lock (channels)
            {
                return channels.Contains(channel);
            }
        }

        public IChannel[] ToArray()
        {
            lock (channels)
            {
                return channels.ToArray();
            }
        }

        public IEnumerable<IChannel> GetChannels(IChannelMatcher matcher)
        {
            // Filters a snapshot, so the matcher runs outside the lock, and channels added or
            // removed meanwhile do not change the result.
            return ToArray().Where(matcher.IsMatch).ToArray();
        }
    }
}
