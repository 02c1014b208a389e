/*
 * Tests a web service over HTTP by posting URL-encoded forms to its methods on the local host and
 * comparing the text of each XML answer with an expected string. The grade tests record grades
 * with grabaNota first, then read them back with getNota or listaDeNotas.
 */
using System.Text;
using System.Xml.Linq;
using Xunit;

// Calls the service that ./run.sh serves, with form POSTs, and reads the XML answer.
public class ServiceTests
{
    static readonly HttpClient Http = new HttpClient();

    static string Call(string method, string form = "")
    {
        var content = new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded");
        var answer = Http.PostAsync("http://localhost:8080/Service1.asmx/" + method, content).Result;
        // Value gives the unescaped text of the answer element, so a string answer that holds XML
        // comes back as its markup; each Result blocks until the request finishes.
        return XElement.Parse(answer.Content.ReadAsStringAsync().Result).Value;
    }

    // dni values new in each run: the database keeps its data
    static string NewDni() => Guid.NewGuid().ToString("N").Substring(0, 12);

    [Fact]
    public void HelloWorld() => Assert.Equal("Hello World", Call("HelloWorld"));

    [Fact]
    public void SumarAnswersTheSum() => Assert.Equal("6.5", Call("Sumar", "Valor1=2.5&Valor2=4"));

    [Fact]
    public void ParametrosAnswersItsString() => Assert.Equal("hola", Call("parametros", "p=hola"));

    [Fact]
    public void GrabaNotaThenGetNotaGivesEachGradeBack()
    {
        // Two separate dni values show that each grade is stored under its own key.
        string a = NewDni(), b = NewDni();
        Assert.Equal("true", Call("grabaNota", $"tarea=T1&dni={a}&nota=7.5"));
        Assert.Equal("true", Call("grabaNota", $"tarea=T1&dni={b}&nota=9"));
        Assert.Equal("7.5", Call("getNota", $"tarea=T1&dni={a}"));
        Assert.Equal("9", Call("getNota", $"tarea=T1&dni={b}"));
    }

    /// <summary>
    /// The four forms give an empty tarea, an empty dni, a nota just below 0 and a nota just above
    /// 10.
    /// </summary>
    [Theory]
    [InlineData("tarea=&dni=X&nota=5")]
    [InlineData("tarea=T1&dni=&nota=5")]
    [InlineData("tarea=T1&dni=X&nota=-0.5")]
    [InlineData("tarea=T1&dni=X&nota=10.5")]
    public void GrabaNotaRefusesEmptyFieldsAndNotasOutside0To10(string form) =>
        Assert.Equal("false", Call("grabaNota", form));

    [Fact]
    public void GetNotaOfUnknownDniIsEmpty() => Assert.Equal("", Call("getNota", $"tarea=T1&dni={NewDni()}"));

    [Fact]
    public void ActualizarNotaChangesTheNotaOfThatTareaOnlyAndRefusesANonNumber()
    {
        string dni = NewDni();
        Call("grabaNota", $"tarea=T1&dni={dni}&nota=5");
        Call("grabaNota", $"tarea=T2&dni={dni}&nota=6");
        Assert.Equal("true", Call("actualizarNota", $"tarea=T1&dni={dni}&nota=8"));
        Assert.Equal("8", Call("getNota", $"tarea=T1&dni={dni}"));
        Assert.Equal("6", Call("getNota", $"tarea=T2&dni={dni}"));
        // After this refused update, the read below shows that the stored 8 is kept.
        Assert.Equal("false", Call("actualizarNota", $"tarea=T1&dni={dni}&nota=abc"));
        Assert.Equal("8", Call("getNota", $"tarea=T1&dni={dni}"));
    }

    [Fact]
    public void ListaDeNotasHoldsARecordedGrade()
    {
        string dni = NewDni();
        Call("grabaNota", $"tarea=T3&dni={dni}&nota=6");
        // The form decodes %3C to '<' and %26 to '&', so the tarea is 1<2&3.
        Call("grabaNota", $"tarea=1%3C2%263&dni={dni}&nota=4");
        string lista = Call("listaDeNotas");
        Assert.Contains($"<alumno><tarea>T3</tarea><dni>{dni}</dni><nota>6</nota></alumno>", lista);
        // Even after Call has unescaped the answer once, the list still holds the tarea escaped.
        Assert.Contains($"<alumno><tarea>1&lt;2&amp;3</tarea><dni>{dni}</dni><nota>4</nota></alumno>", lista);
    }
}
