/*
 * Checks that EditPropertyInfo ties each model property to one IPropertyBehavior. SetModel copies
 * values into the fields and UpdateModel copies them back, converted to the property types.
 * Validation messages go to the field of their property. The fields are plain Field objects that
 * store whatever they receive, so the tests see exactly what EditPropertyInfo hands over.
 */
using System;
using BrireZo.Mobile.Domain;
using Xunit;

namespace TransportTicketApp.Tests
{
    public class EditPropertyInfoTests
    {
        private readonly Field _ticketNumber = new Field();
        private readonly Field _quantity = new Field();
        private readonly Field _quantityType = new Field();
        private readonly Field _freight = new Field();
        private readonly EditPropertyInfo<TransportTicketLoadRegistration> _form;

        public EditPropertyInfoTests()
        {
            // The container is null because these tests use only the mapping, registered by the
            // collection initializer as pairs of expression and field.
            _form = new EditPropertyInfo<TransportTicketLoadRegistration>((IPropertiesContainer)null)
            {
                { m => m.TicketNumber, _ticketNumber },
                { m => m.Quantity, _quantity },
                { m => m.QuantityType, _quantityType },
                { m => m.Freight, _freight }
            };
        }

        [Fact]
        public void The_model_goes_into_the_fields_and_back_in_the_property_types()
        {
            _form.SetModel(new TransportTicketLoadRegistration { TicketNumber = "T1", Quantity = 2.5, QuantityType = TransportTicketRegistrationQuantityType.Kgs, Freight = 7 });

            // SetModel hands over values without conversion, including the enum; Freight arrives
            // as 7L, a long.
            Assert.Equal(new object[] { "T1", 2.5, TransportTicketRegistrationQuantityType.Kgs, 7L }, new[] { _ticketNumber.Value, _quantity.Value, _quantityType.Value, _freight.Value });

            // What the fields hold after editing: an empty number, an item index, a decimal.
            _ticketNumber.Value = "T2";
            _quantity.Value = null;
            _quantityType.Value = 1;
            _freight.Value = 12.0;
            var model = new TransportTicketLoadRegistration { Quantity = 3 };
            // Converts back to the property types: null becomes 0 and replaces the model's 3, item
            // index 1 becomes Unit, and 12.0 becomes the whole number 12.
            _form.UpdateModel(model);

            Assert.Equal("T2", model.TicketNumber);
            Assert.Equal(0, model.Quantity);
            Assert.Equal(TransportTicketRegistrationQuantityType.Unit, model.QuantityType);
            Assert.Equal(12, model.Freight);
        }

        [Fact]
        public void Validation_messages_reach_the_field_of_their_property_only()
        {
            // A message set before the call must be cleared by it, even though this field gets no
            // new message.
            _quantity.DisplayError("old message");

            // No field is tied to Remark, so its message must not land on any field.
            _form.DisplayValidationErrors(new[] { new ValidationResultInfo("Ticket number required", "TicketNumber"), new ValidationResultInfo("Elsewhere", "Remark") });

            Assert.Equal("Ticket number required", _ticketNumber.Error);
            Assert.Null(_quantity.Error);
            Assert.Null(_freight.Error);
            // The form is invalid while any of its fields holds an error.
            Assert.False(_form.IsValid);

            // Null clears every field's error and makes the form valid again.
            _form.DisplayValidationErrors(null);

            Assert.Null(_ticketNumber.Error);
            Assert.True(_form.IsValid);
        }

        /// <summary>
        /// Keeps the last value and error it was given. DisplayError and ClearErrors move IsValid,
        /// the flag that EditPropertyInfo.IsValid is checked against.
        /// </summary>
        private class Field : IPropertyBehavior
        {
            public object Value;
            public string Error;

            public IPropertiesContainer PropertiesContainer { get; set; }
            public bool IsValid { get; set; } = true;
            public void DisplayError(string error) { Error = error; IsValid = false; }
            public void ClearErrors() { Error = null; IsValid = true; }
            public void Set(object value) { Value = value; }
            public object Get() { return Value; }
            public void OnLoadingChanged(bool isLoading) { }
            public void OnModelSaved(Guid id) { }
        }
    }
}
