/*
 * Plain result objects for values read back from the fiscal device: device and version details,
 * single PLU, department and customer records, fiscal memory data and daily VAT totals. They hold
 * no logic, and each property is a public get/set with no validation. Any property left unassigned
 * keeps its type's default: null for strings and zero for numbers.
 */
using System;

namespace EvraRia
{
    #region Commands

    /// <summary>
    /// Carries the same Version and Build as VersionRes, plus hardware, model, serial number and
    /// the counts of articles, departments, operators and categories.
    /// </summary>
    public class DeviceInfoRes
    {
        public int Build { get; set; }

        public string Version { get; set; }

        public string SerialNumber { get; set; }

        public ECR_Hardware Hardware { get; set; }

        public string Model { get; set; }

        public int ArticlesCount { get; set; }

        public int DepartmentsCount { get; set; }

        public int OperatorsCount { get; set; }

        public int CategoriesCount { get; set; }
    }

    public class VersionRes
    {
        public string Version { get; set; }

        public int Build { get; set; }
    }

    public class PLURes
    {
        public int Number { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Money and quantity fields in these classes use decimal, which keeps amounts such as 0.10
        /// exact instead of rounding them as binary floating point would.
        /// </summary>
        public decimal Price { get; set; }

        public decimal MaxPrice { get; set; }

        public string Barcode { get; set; }

        public OptionPLUUserPrice OptionUserPrice { get; set; }

        public int Department { get; set; }

        public int Category { get; set; }

        public decimal QuantityInStock { get; set; }

        public decimal SoldQuantity { get; set; }

        public decimal TotalSales { get; set; }

        public OptionPLUQuantity OptionQuantity { get; set; }
    }

    public class DepartmentRes
    {
        public int Number { get; set; }

        public string Name { get; set; }

        public decimal Price { get; set; }

        public decimal MaxPrice { get; set; }

        public OptionVATClass OptionVATClass { get; set; }

        public string FieldSettings { get; set; }

        public decimal AccumulatedQuantity { get; set; }

        public decimal AccumulatedTurnover { get; set; }

        public decimal AccumulatedStornoQuantity { get; set; }

        public decimal AccumulatedTotalChanges { get; set; }

        public decimal AccumulatedStornoTurnover { get; set; }

        public int Category { get; set; }

        public int RevenueType { get; set; }

        public int ExemptionReason { get; set; }

    }

    public class CustomerRes
    {
        public int CustomerNumber { get; set; }

        public string CompanyName { get; set; }

        public string CustomerName { get; set; }

        public string VatNumber { get; set; }

        public string Address { get; set; }

        public string Profession { get; set; }

        public string CitizenCard { get; set; }

        public string TaxOffice { get; set; }
    }

    /// <summary>
    /// Pairs the last Z report's date and number with grand totals for four VAT classes, A to D;
    /// DailyTotalsRes below has a fifth class, E.
    /// </summary>
    public class FiscalDataRes
    {
        /// <summary>
        /// This DateTime is the reason the file imports System. If left unset, it holds
        /// DateTime.MinValue.
        /// </summary>
        public DateTime LastZDate { get; set; }

        public int LastZNumber { get; set; }

        public int LastReceiptNumber { get; set; }

        public decimal Grand_VAT_A { get; set; }

        public decimal Grand_VAT_B { get; set; }

        public decimal Grand_VAT_C { get; set; }

        public decimal Grand_VAT_D { get; set; }

    }

    public class DailyTotalsRes
    {
        public decimal VAT_A { get; set; }
        
        public decimal VAT_B { get; set; }
        
        public decimal VAT_C { get; set; }
        
        public decimal VAT_D { get; set; }
        
        public decimal VAT_E { get; set; }

    }

   #endregion

}
