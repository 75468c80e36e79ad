// Stand-in for AspenTech's Batch.21 application interface and its server: a query selects the
// batches of an area, read from AtBatch21.xml, by conditions on their characteristics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;

namespace AtBatch21ApplicationInterface
{
    /// <summary>
    /// Get keeps, in stored order, the area's batches whose characteristics pass Hold and sets
    /// their Area. Hold evaluates every condition. Without a clause all must be true, so an empty
    /// set passes every batch. With a clause, each number becomes TRUE or FALSE for
    /// DataTable.Compute: 1 AND (2 OR 3) over true, false, true gives TRUE AND (FALSE OR TRUE).
    /// Clear replaces the whole conditions object, so the clause is dropped too.
    /// </summary>
    public class BatchQuery
    {
        private Area area;

        public CharacteristicConditions CharacteristicConditions { get; private set; } = new CharacteristicConditions();

        public BatchQuery (Area area)
        {
            this.area = area;
        }

        public void Clear()
        {
            this.CharacteristicConditions = new CharacteristicConditions();
        }

        public BatchList Get()
        {
            BatchList batchList = new BatchList();
            foreach (Batch batch in this.area.Batches)
            {
                if (this.CharacteristicConditions.Hold (batch.Characteristics))
                {
                    batch.Area = this.area;
                    batchList.Add (batch);
                }
            }
            return batchList;
        }
    }

    public class BatchList : List<Batch>
    {
    }

    public class CharacteristicConditions : IAtCharacteristicConditions
    {
        private List<CharacteristicCondition> conditions = new List<CharacteristicCondition>();

        /// <summary>
        /// Combines the conditions by their numbers (1, 2, ... in the order added) with AND, OR and
        /// parentheses. Without a clause, all conditions must hold.
        /// </summary>
        public string Clause { get; set; }

        /// <summary>
        /// Conditions on the batch's own characteristics; the subbatch levels are not used.
        /// </summary>
        public CharacteristicCondition Add (string CharacteristicName, int Instance, atOperatorEnum Op, object Value,
            string SubbatchLevel2Name, int SubbatchLevel2Instance, string SubbatchLevel3Name, int SubbatchLevel3Instance,
            string SubbatchLevel4Name, int SubbatchLevel4Instance, string SubbatchLevel5Name, int SubbatchLevel5Instance = 1)
        {
            CharacteristicCondition condition = new CharacteristicCondition (CharacteristicName, Op, Value);
            this.conditions.Add (condition);
            return condition;
        }

        public IEnumerator GetEnumerator()
        {
            return this.conditions.GetEnumerator();
        }

        internal bool Hold (Characteristics characteristics)
        {
            bool[] results = this.conditions.ConvertAll (condition => condition.Holds (characteristics)).ToArray();
            if (string.IsNullOrEmpty (this.Clause))
            {
                return Array.TrueForAll (results, result => result);
            }
            string expression = Regex.Replace (this.Clause, @"\d+", number => results[int.Parse (number.Value) - 1] ? "TRUE" : "FALSE");
            return (bool)new DataTable().Compute (expression, null);
        }
    }

    public class CharacteristicCondition
    {
        private string characteristicName;

        private atOperatorEnum op;

        private object value;

        public CharacteristicCondition (string characteristicName, atOperatorEnum op, object value)
        {
            this.characteristicName = characteristicName;
            this.op = op;
            this.value = value;
        }

        /// <summary>
        /// Compares the characteristic with the value, converted to the characteristic's type.
        /// A batch that lacks the characteristic fails the condition.
        /// </summary>
        internal bool Holds (Characteristics characteristics)
        {
            Characteristic characteristic = characteristics.Find (item => item.Name == this.characteristicName);
            if (characteristic == null)
            {
                return false;
            }

            object actual = characteristic.Value;
            int comparison = ((IComparable)actual).CompareTo (Convert.ChangeType (this.value, actual.GetType(), CultureInfo.InvariantCulture));
            switch (this.op)
            {
                case atOperatorEnum.atLessThan: return comparison < 0;
                case atOperatorEnum.atGreaterThan: return comparison > 0;
                case atOperatorEnum.atLessThanOrEqual: return comparison <= 0;
                case atOperatorEnum.atGreaterThanOrEqual: return comparison >= 0;
                case atOperatorEnum.atEqual: return comparison == 0;
                case atOperatorEnum.atNotEqual: return comparison != 0;
                default: throw new NotSupportedException (string.Format ("Operator {0} is not supported by the stand-in", this.op));
            }
        }
    }
}
