/*
 * Describes a device reached by IP address and identified by a Guid, with its subscriptions held
 * in an observable collection.
 */
using System;
using System.Collections.ObjectModel;

namespace PRILALIO.Interfaces
{
    interface HiQNetDevice
    {
        String IP { get; set; }
        Guid ID { get; set; }
        ObservableCollection<HiQNetSubscription> Subscriptions { get; set; }
    }
}
