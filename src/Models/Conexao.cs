namespace PxLibrary.Models
{
    /// <summary>
    /// Classe usada pelo mapper para desserializar as settigns que contem as proriedades de conexao
    /// </summary>
    public class Conexao
    {
        //user do banco de dados
        public string usuario { get; set; }

        //senha do banco de dados
        public string senha { get; set; }

        //nome do banco de dados ou servidor
        public string banco { get; set; }

        //onde esta o banco do sql
        public string servidor { get; set; }

        //TIPO DO BANCO QUE SERA UTILIZADO
        public string dbms { get; set; }

        //caso seja odbc a conexao e via dsn
        public string dsn { get; set; }

        //caminho do log
        public string pathLog { get; set; }
    }
}
