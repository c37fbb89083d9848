using System;
using TorneVex.Types.Models.Api;

namespace TorneVex.MobileApp.ViewModels
{
    /// <summary>
    /// One shipping option of one carrier, as offered for a forwarding address.
    /// </summary>
    public class CarrierOptionViewModel : BaseViewModel
    {
        public Guid id { get; set; }
        public string CarrierName { get; set; }
        public string Description { get; set; }
        public decimal EstimatedCost { get; set; }
        public byte? MinDeliveryTime { get; set; }
        public byte? MaxDeliveryTime { get; set; }
        public int? MaxItems { get; set; }

        bool _IsSelected { get; set; }
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                _IsSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// The carrier's logo, e.g. "fedex_xl.png", named as ShipmentViewModel.ImagePath names it.
        /// </summary>
        public string ImagePath => CarrierName.ToLower() + "_xl.png";
        public string FormattedEstimatedCost => $"${EstimatedCost:0.00}";
        /// <summary>
        /// "2-5 days", "1 day", or empty when the option gives no delivery time.
        /// </summary>
        public string FormattedDeliveryTime => !MinDeliveryTime.HasValue ? ""
            : MaxDeliveryTime.HasValue && MaxDeliveryTime != MinDeliveryTime ? $"{MinDeliveryTime}-{MaxDeliveryTime} days"
            : $"{MinDeliveryTime} day{(MinDeliveryTime == 1 ? "" : "s")}";

        public CarrierOptionViewModel(ApiCarrier carrier, ApiCarrierOption option)
        {
            id = option.id;
            CarrierName = carrier.Name;
            Description = option.Description;
            EstimatedCost = option.EstimatedCost;
            MinDeliveryTime = option.MinDeliveryTime;
            MaxDeliveryTime = option.MaxDeliveryTime;
            MaxItems = option.MaxItems;
        }
    }
}
