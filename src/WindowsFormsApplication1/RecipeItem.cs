/*
 * Recipe line item whose identity is its ItemId alone: two items with the same ItemId are equal
 * whatever their name or amount.
 */
using System;

namespace WindowsFormsApplication1 {
    public class RecipeItem : IEquatable<RecipeItem> {
        
        public string ItemName { get; set; }
        public string ItemId { get; set; }
        public double ItemAmount { get; set; }

        public override string ToString() {
            return "ID: " + ItemId + "   Name: " + ItemName;
        }
        public override bool Equals(Object obj) {
            if (obj == null) return false;
            RecipeItem objAsItem = obj as RecipeItem;
            if (objAsItem == null) return false;
            else return Equals(objAsItem);
        }
        public override int GetHashCode() {

            // ItemId is parsed as an Int32, so it must hold a number; this matches Equals, which
            // compares only ItemId.
            return System.Convert.ToInt32(ItemId);
        }
        public bool Equals(RecipeItem other) {
            if (other == null) return false;
            return (this.ItemId.Equals(other.ItemId));
        }

    }

}
