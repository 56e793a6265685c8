/*
 * Command-line client that takes a verb and one argument, calls the matching MelromexRequest
 * method and prints whatever it returns as indented JSON. For create and edit, the argument is a
 * path to a JSON file that is deserialized into an Associated. For show, delete and invoices, the
 * argument is passed through unchanged as the CPF. An unknown verb prints usage to standard error
 * and exits with code 2 before any request is made.
 */
using System;
using System.IO;
using Melromex;
using Newtonsoft.Json;

namespace MelromexExample
{
    /// <summary>
    /// Calls one MelromexRequest method and prints what it returns:
    /// create FILE | edit FILE | show CPF | delete CPF | invoices CPF
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Declared as object so that each branch's differently typed result can be serialized
            // by the single call at the end.
            object result;

            switch (args[0])
            {
                case "create":
                    result = MelromexRequest.AssociatedCreate(JsonConvert.DeserializeObject<Associated>(File.ReadAllText(args[1])));
                    break;
                case "edit":
                    result = MelromexRequest.AssociatedEdit(JsonConvert.DeserializeObject<Associated>(File.ReadAllText(args[1])));
                    break;
                case "show":
                    result = MelromexRequest.Associated(args[1]);
                    break;
                case "delete":
                    result = MelromexRequest.AssociatedDelete(args[1]);
                    break;
                case "invoices":
                    result = MelromexRequest.AssociatedInvoice(args[1]);
                    break;
                default:
                    Console.Error.WriteLine("usage: create FILE | edit FILE | show CPF | delete CPF | invoices CPF");
                    // Exit ends the process, but the return is still needed so the compiler sees
                    // result as assigned on every path that reaches the print.
                    Environment.Exit(2);
                    return;
            }

            Console.WriteLine(JsonConvert.SerializeObject(result, Formatting.Indented));
        }
    }
}
