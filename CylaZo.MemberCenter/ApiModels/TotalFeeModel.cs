/*
 * Holds the sales-person report. TotalCount and TotalFee cover every matched customer, while
 * MemberFee holds only the requested page of per-customer totals.
 */
using System.Collections.Generic;

namespace CylaZo.MemberCenter.ApiModels
{
    public class TotalFeeModel
    {
        public int TotalCount { get; set; }

        public decimal TotalFee { get; set; }

        public List<MemberFeeModel> MemberFee { get; set; }
    }

    public class MemberFeeModel
    {
        public string Id { get; set; }

        public string PhoneNumber { get; set; }

        public string Name { get; set; }

        public decimal TotalFee { get; set; }
    }
}
