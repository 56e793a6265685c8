/*
 * Invoice shapes returned by the invoices endpoint for one associate, filled by Json.NET; amounts
 * appear both as single float values and as decimal lists under paid_value.
 */
using System;
using System.Collections.Generic;

namespace Melromex
{
    public class Invoice
    {
        public int id { get; set; }
        public string code { get; set; }
        public string url { get; set; }
        public string category_id { get; set; }
        public float value_melromex { get; set; }
        public float value_federated { get; set; }
        public int year { get; set; }
        public string status { get; set; }
        public DateTime? paid_at { get; set; }
        public DateTime? occurrence_date { get; set; }
        public PaidValue paid_value { get; set; }

        public Invoice()
        {
            // Creating paid_value here keeps it non-null when the JSON omits the key, but its
            // lists still stay null.
            paid_value = new PaidValue();
        }
    }

    public class PaidValue
    {
        public List<decimal> value_melromex { get; set; }
        public List<decimal> value_federated { get; set; }
        public List<decimal> total { get; set; }
    }

    public class Invoices
    {
        public List<Invoice> invoice { get; set; }
    }
}
