<%@ WebService Language="C#" CodeBehind="Service1.asmx.cs" Class="Service.Service1" %>
