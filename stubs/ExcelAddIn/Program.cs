// Stand-in for the CALRIRIX Auto Trade Excel add-in, which needs Excel: a console program that connects to
// the Auto Trade window like the add-in (loopback, the "autotrade" port of Servers.xml or --port N), answers
// its client-type request, sends the orders, cancels and queries typed on its input, one per line, and prints
// every line it sends (">>") and gets (replies and status pushes, "<<"). Each input line stands for a cell,
// $A$1, $A$2, ...
//   order ACCOUNT SYMBOL SIDE QTY ORDTYPE TIF [PRICE [STOPPX [EXPIRE dd/MM/yyyy]]]
//   cancel REF | status REF | filled REF | left REF | avg REF
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CALRIRIX.Business;
using L2AutoTradeCommn;

namespace ExcelAddIn
{
  public static class Program
  {
    public static int Main(string[] args)
    {
      int port = args.Length == 2 && args[0] == "--port" ? int.Parse(args[1]) : ServerSettings.GetPort(SocketHost.SettingsName);
      var client = new TcpClient();
      client.Connect(IPAddress.Loopback, port);
      var writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
      Action<IPortableRepresentable> send = message =>
      {
        string line = DatacontractTranslator.ToPortableMessage(message);
        lock (writer)
          writer.WriteLine(line);
        Console.WriteLine(">> " + line);
      };
      new Thread(() =>
      {
        var reader = new StreamReader(client.GetStream(), Encoding.UTF8);
        string line;
        while ((line = reader.ReadLine()) != null)
        {
          Console.WriteLine("<< " + line);
          if (DatacontractTranslator.FromPortableMessage(line) is RequestClientTypeMsg)
            send(new RespondClientTypeMsg { ClientType = 0 });
        }
        Console.WriteLine("disconnected");
        Environment.Exit(0);
      }) { IsBackground = true }.Start();

      string input;
      for (int cell = 1; (input = Console.ReadLine()) != null; cell++)
      {
        string[] words = input.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
          continue;
        IPortableRepresentable message = Parse(words, "$A$" + cell);
        if (message == null)
          Console.WriteLine("?? order ACCOUNT SYMBOL SIDE QTY ORDTYPE TIF [PRICE [STOPPX [EXPIRE]]] | cancel|status|filled|left|avg REF");
        else
          send(message);
      }
      client.Close();
      return 0;
    }

    private static IPortableRepresentable Parse(string[] w, string cell)
    {
      Func<int, double> number = i => w.Length > i ? double.Parse(w[i], CultureInfo.InvariantCulture) : 0;
      string orderRef = w.Length == 2 ? w[1] : null;
      switch (w[0])
      {
        case "order":
          return w.Length < 7 ? null : new OrderValue(w[1], w[2], w[3], number(7), number(4), w.Length > 9 ? w[9] : null, w[5], number(8), w[6]) { ActiveCell = cell };
        case "cancel": return orderRef == null ? null : new CancelOrderID { OrderRef = orderRef, ActiveCell = cell };
        case "status": return orderRef == null ? null : new OrderStatusMsg { OrderRef = orderRef, ActiveCell = cell };
        case "filled": return orderRef == null ? null : new RequestOrderFilledSizeMsg { OrderRef = orderRef, ActiveCell = cell };
        case "left": return orderRef == null ? null : new RequestOrderSizeLeftMsg { OrderRef = orderRef, ActiveCell = cell };
        case "avg": return orderRef == null ? null : new RequestOrderAvgPriceMsg { OrderRef = orderRef, ActiveCell = cell };
        default: return null;
      }
    }
  }
}
