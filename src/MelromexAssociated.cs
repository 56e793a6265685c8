/*
 * Shapes of the associate record exchanged with the associates endpoint, which Json.NET serializes
 * and deserializes through property names that match the JSON keys. Associated nests an Image, a
 * creation timestamp and lists of addresses, contacts, schoolings, specialties and secondary
 * federations. Almost every scalar is carried as a string, so values pass through without parsing
 * or validation.
 */
using System;
using System.Collections.Generic;

namespace Melromex
{
    public class Image
    {
        public string name { get; set; }
        public string image { get; set; }
    }

    public class Address
    {
        public string zipcode { get; set; }
        public string address { get; set; }
        public string number { get; set; }
        public string complement { get; set; }
        public string district { get; set; }
        public string locality { get; set; }
        /// <summary>
        /// Identifiers are kept as strings, so numeric JSON values are read into text.
        /// </summary>
        public string country_id { get; set; }
        public string state_id { get; set; }
        public string city_id { get; set; }
        public string type { get; set; }
    }

    public class Contact
    {
        public string type { get; set; }
        public string fone { get; set; }
    }

    public class Schooling
    {
        public string type { get; set; }
        public string institution { get; set; }
        public string course { get; set; }
        public string date_collation { get; set; }
        public string hours_credits { get; set; }
        public string start { get; set; }
        public string end { get; set; }
    }

    public class Specialty
    {
        public string title { get; set; }
        public string description { get; set; }
    }

    public class SecundaryFederation
    {
        public string federated { get; set; }
        public string category { get; set; }
    }

    public class Associated
    {
        public string name { get; set; }
        public string email { get; set; }
        public string username { get; set; }
        /// <summary>
        /// Like every other property, this is serialized into the request body of create and edit.
        /// </summary>
        public string password { get; set; }
        public string crm { get; set; }
        public string state_crm { get; set; }
        public string cpf_cnpj { get; set; }
        public string rg { get; set; }
        public string organ { get; set; }
        /// <summary>
        /// Dates and flags such as birthday, death and send_email are plain strings, so their
        /// format is whatever the caller or server supplies.
        /// </summary>
        public string birthday { get; set; }
        public string registration { get; set; }
        public Image image { get; set; }
        public string description { get; set; }
        public string gender { get; set; }
        public string civil_status { get; set; }
        public string nationality { get; set; }
        public string state_naturalness { get; set; }
        public string naturalness { get; set; }
        public string send_email { get; set; }
        public string death { get; set; }
        public string date_death { get; set; }
        public string category { get; set; }
        /// <summary>
        /// Read from a nested object that holds a date, not from a flat timestamp; it is null when
        /// the key is absent.
        /// </summary>
        public CreatedMelromex created_at { get; set; }
        public string published { get; set; }
        /// <summary>
        /// Collections stay null, not empty, when the JSON lacks them, so callers must check before
        /// iterating.
        /// </summary>
        public List<Address> addresses { get; set; }
        public List<Contact> contacts { get; set; }
        public List<Schooling> schoolings { get; set; }
        public List<Specialty> specialties { get; set; }
        public List<SecundaryFederation> secundary_federations { get; set; }
    }

    public class CreatedMelromex
    {
        /// <summary>
        /// Json.NET parses this into a DateTime; if the key is missing it stays at
        /// DateTime.MinValue.
        /// </summary>
        public DateTime date { get; set; }
    }
}
